/*
 * Supplies the sender and receiver texts and the view models for entering a transfer and for its
 * summary; both read and write the same ITransferManager. Init seeds the manager from a stored
 * transfer or a chosen sender. The entry page's OnAppearingAsync then resets the manager when the
 * flow was finished or left, loads it once, and matches a seeded sender to one of the loaded
 * accounts. The summary and the save both go first through ValidationMessage, then the payee-name
 * warning, then the bank's CheckTransfer, and go on only when the check has no error. The summary
 * page starts signing on that same manager.
 */
using CommunityToolkit.Mvvm.Input;
using DrameLix.Util;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Transfer;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.Utils;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;

namespace MobileApp.Shared.ViewModels.Transfer;

/// <summary>
/// The names the transfer pages show for the sender and the receiver of a transfer or standing order.
/// </summary>
public static class TransferTexts
{
    /// <summary>
    /// An account number written as an IBAN; nothing without one.
    /// </summary>
    public static string Iban(string accountNumber) => string.IsNullOrEmpty(accountNumber) ? null : UtilFormatting.FormatIBAN(accountNumber);

    /// <summary>
    /// The user's own description wins; when it is empty the type description is used, then the
    /// holder's name. Example: UserDescription "" and TypeDescription null gives NameHolder.
    /// </summary>
    public static string AccountName(BankAccountModel account) => account == null ? null
        : string.IsNullOrEmpty(account.UserDescription) ? account.TypeDescription ?? account.NameHolder : account.UserDescription;

    /// <summary>
    /// An own account comes first, then a beneficiary, then a typed receiver; TransferToViewModel
    /// sets only one of them and Init only ToUnknown.
    /// </summary>
    public static string ToName(IBaseTransferManager manager) => manager.ToAccount != null ? AccountName(manager.ToAccount) : (manager.ToBeneficiary ?? manager.ToUnknown)?.Name;

    /// <summary>
    /// Same order as ToName; for an own account the number comes from its IBAN field.
    /// </summary>
    public static string ToNumber(IBaseTransferManager manager) => manager.ToAccount?.BankAccountNumberIban ?? (manager.ToBeneficiary ?? manager.ToUnknown)?.BankAccountNumber;

    /// <summary>
    /// The explanation of the check of the payee's name (verification of payee).
    /// </summary>
    public static Task ShowBeneficiaryVerificationInfo() => DisplayUtils.ShowPopup(AppResources.beneficiary_verification_info_title, AppResources.beneficiary_verification_info_description);
}

/// <summary>
/// A SEPA transfer being entered: amount, sender, receiver, statement and date; checked by
/// the bank before the summary. A stored transfer can be changed here too (EditingTransferHashedId).
/// </summary>
public class TransferOverviewViewModel : BaseViewModel
{
    private string _editingTransferHashedId;

    public TransferOverviewViewModel(ITransferManager transferManager)
    {
        TransferManager = transferManager;
        // Every text below is computed from the manager, so any change on it raises all of them
        // again.
        TransferManager.PropertyChanged += (_, _) => OnTextsChanged();
        CloseCommand = new AsyncRelayCommand(Close);
        // Asks the view, through the interaction, to take the focus off the amount field.
        FinalizeInputCommand = new RelayCommand(() => UnfocusAmountControlInteraction.Invoke());
        ToTransferFromCommand = new AsyncRelayCommand(ChooseFromAccount);
        // Passes TransferViewModelType.Transfer in the route so the receiver page works on the
        // transfer manager.
        ToTransferToCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync($"TransferToPage?type={TransferViewModelType.Transfer}")));
        ToTransferStatementCommand = new AsyncRelayCommand(EnterStatement);
        ToTransferDateCommand = new AsyncRelayCommand(EnterExecutionDate);
        ToSummaryCommand = new AsyncRelayCommand(() => Check(() => Shell.Current.GoToAsync("TransferSummaryPage")));
        // Saving also passes through Check, so a transfer is kept for later only after the bank
        // has checked it.
        SaveCommand = new AsyncRelayCommand(() => Check(Save));
        BeneficiaryVerificationMoreInfoCommand = new AsyncRelayCommand(TransferTexts.ShowBeneficiaryVerificationInfo);
    }

    public ITransferManager TransferManager { get; }

    /// <summary>
    /// The stored transfer being changed; null for a new transfer.
    /// </summary>
    public string EditingTransferHashedId
    {
        get => _editingTransferHashedId;
        private set => SetProperty(ref _editingTransferHashedId, value);
    }

    /// <summary>
    /// Set when the user leaves the transfer: it starts afresh the next time.
    /// </summary>
    public bool ShouldReset { get; set; }

    public IInteraction UnfocusAmountControlInteraction { get; } = new Interaction();

    public string FromName => TransferTexts.AccountName(TransferManager.FromAccount);
    public string FromDescription => TransferTexts.Iban(TransferManager.FromAccount?.BankAccountNumberIban);
    public string ToName => TransferTexts.ToName(TransferManager);
    public string ToNumber => TransferTexts.ToNumber(TransferManager);

    public string AccessibilityFromLabel => $"{AppResources.transfer_from_label}, {FromName}, {FromDescription}";
    public string AccessibilityFromHint => AppResources.accessibility_double_tap;
    public string AccessibilityToLabel => $"{AppResources.transfer_to_label}, {ToName}, {ToNumber}";
    public string AccessibilityToHint => AppResources.accessibility_double_tap;
    public string AccessibilityStatementLabel => $"{AppResources.transfer_statement_label}, {TransferManager.Statement}";
    public string AccessibilityStatementHint => AppResources.accessibility_double_tap;
    /// <summary>
    /// Without a date a default text is read out; a set date uses the current culture's short date
    /// pattern.
    /// </summary>
    public string AccessibilityDateLabel => $"{AppResources.transfer_execution_date_label}, {TransferManager.ExecutionDate?.ToString("d") ?? AppResources.transfer_execution_date_default_value}";
    public string AccessibilityDateHint => AppResources.accessibility_double_tap;

    public IAsyncRelayCommand CloseCommand { get; }
    public IRelayCommand FinalizeInputCommand { get; }
    public IAsyncRelayCommand ToTransferFromCommand { get; }
    public IAsyncRelayCommand ToTransferToCommand { get; }
    public IAsyncRelayCommand ToTransferStatementCommand { get; }
    public IAsyncRelayCommand ToTransferDateCommand { get; }
    public IAsyncRelayCommand ToSummaryCommand { get; }
    public IAsyncRelayCommand SaveCommand { get; }
    public IAsyncRelayCommand BeneficiaryVerificationMoreInfoCommand { get; }

    /// <summary>
    /// Fills the transfer in from a stored transfer to change (or sets the account to send from).
    /// </summary>
    public void Init(TransferInit transferInit)
    {
        // The manager is cleared before seeding, and ShouldReset is cleared so OnAppearingAsync
        // does not wipe the seeded data.
        TransferManager.Reset();
        ShouldReset = false;
        var stored = transferInit?.StoredTransfer;
        EditingTransferHashedId = stored?.HashedId;
        // Also set for a stored transfer, where it is replaced below.
        TransferManager.FromAccount = transferInit?.FromAccount;
        if (stored == null)
        {
            return;
        }

        TransferManager.Amount = stored.Amount;
        TransferManager.Statement = stored.Statement;
        TransferManager.ExecutionDate = stored.ExecutionDate;
        // A placeholder holding only the number and name; OnAppearingAsync swaps it for the loaded
        // account with the same number.
        TransferManager.FromAccount = new BankAccountModel { BankAccountNumberIban = stored.BankAccountDebit?.BankAccountNumber, UserDescription = stored.BankAccountDebit?.Name };
        // The stored receiver always becomes a typed receiver and is not matched against the
        // beneficiaries.
        TransferManager.ToUnknown = new BeneficiaryModel { Name = stored.BankAccountCredit?.Name, BankAccountNumber = stored.BankAccountCredit?.BankAccountNumber };
    }

    protected override async Task OnAppearingAsync()
    {
        // After a finished or abandoned transfer the next visit starts a new one, so the edited id
        // is dropped as well.
        if (ShouldReset || TransferManager.IsTransferFinished)
        {
            TransferManager.Reset();
            EditingTransferHashedId = null;
            ShouldReset = false;
        }

        // Loads only while the manager reports that it has not been loaded yet.
        if (!TransferManager.Initialized)
        {
            // Captured before Init, so the seeded sender survives whatever Init leaves in
            // FromAccount.
            var from = TransferManager.FromAccount;
            try
            {
                await TransferManager.Init();
            }
            catch (Exception exception)
            {
                // A failed load is reported and the method goes on, so the sender match and the
                // texts still run.
                HandleException(exception);
            }

            // A stored transfer being changed keeps its sender: the one of the accounts with its number.
            if (from != null)
            {
                // When no loaded account has the number, the seeded placeholder is kept.
                TransferManager.FromAccount = TransferManager.FromAccounts.FirstOrDefault(account => UtilFormatting.UnformatIBAN(account.BankAccountNumberIban) == UtilFormatting.UnformatIBAN(from.BankAccountNumberIban)) ?? from;
            }
        }

        // Raised on every appearance, since the receiver may have been chosen on another page.
        OnTextsChanged();
    }

    /// <summary>
    /// Says what is missing or wrong; null when the transfer may be checked by the bank.
    /// </summary>
    public string ValidationMessage()
    {
        // Checks run in a fixed order and only the first failure is returned: amount 0 with no
        // sender gives the amount message.
        if (TransferManager.Amount <= 0)
        {
            return AppResources.transfer_amount_placeholder;
        }

        if (TransferManager.FromAccount == null)
        {
            return AppResources.transfer_from_placeholder;
        }

        if (TransferManager.ToAccount == null && TransferManager.ToBeneficiary == null && TransferManager.ToUnknown == null)
        {
            return AppResources.transfer_no_to_exception;
        }

        // The statement is checked only when the manager is also a StatementManager.
        if (TransferManager is StatementManager statement && !statement.IsStatementValid())
        {
            return AppResources.transfer_statement_structured_statement_invalid;
        }

        return TransferManager.Validate() ? null : AppResources.transfer_execution_date_label;
    }

    /// <summary>
    /// Checks the input, warns when the payee's name did not match, then has the bank check the transfer.
    /// </summary>
    private Task Check(Func<Task> next)
    {
        var message = ValidationMessage();
        if (message != null)
        {
            // Invalid input shows an error and stops; the bank is never asked.
            MessageHandler.Show(AppResources.transfer_message_title_wrong, message, MessageWidgetType.ERROR);
            return Task.CompletedTask;
        }

        // Removes an error left from an earlier attempt.
        MessageHandler.Hide();
        // The bank check runs inside the warning callback and blocks the page; an error result is
        // shown and ends the flow, and next runs only after a check without error.
        TransferManager.BeneficiaryManager.ExecuteWithBeneficiaryVerificationWarning(async () => await ExecuteBlockingAsync(async () =>
        {
            try
            {
                var result = await TransferManager.CheckTransfer();
                if (result.HasError)
                {
                    await result.ShowControllerResultMessage();
                    return;
                }

                await next();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }));
        return Task.CompletedTask;
    }

    /// <summary>
    /// The changed transfer is stored for later in the place of the one it changes.
    /// </summary>
    private async Task Save()
    {
        // The flag is set before signing starts, so the signing runs with it.
        TransferManager.SaveTransferForLater = true;
        await TransferManager.InitiateSigning();
        // When signing did not finish, the old stored transfer is left in place and the page stays
        // open.
        if (!TransferManager.IsTransferFinished)
        {
            return;
        }

        // The old stored transfer is removed only after the new one finished, and the next visit
        // starts afresh.
        await TransferManager.DeleteEditingTransfer(EditingTransferHashedId);
        ShouldReset = true;
        await Shell.Current.GoToAsync("..");
    }

    private Task Close()
    {
        ShouldReset = true;
        return ExecuteBlockingAsync(() => Shell.Current.GoToAsync(".."));
    }

    private async Task ChooseFromAccount()
    {
        // A null account list gives an empty sheet.
        var accounts = TransferManager.FromAccounts?.ToList() ?? [];
        var names = accounts.Select(account => $"{TransferTexts.AccountName(account)} {TransferTexts.Iban(account.BankAccountNumberIban)}").ToArray();
        var choice = await Shell.Current.DisplayActionSheetAsync(AppResources.transfer_from_page_title, AppResources.general_cancel, null, names);
        // The chosen label is matched back to its account; Cancel gives -1 and leaves the sender
        // as it was, and a repeated label picks the first account with it.
        var index = Array.IndexOf(names, choice);
        if (index >= 0)
        {
            TransferManager.FromAccount = accounts[index];
        }
    }

    private async Task EnterStatement()
    {
        // The prompt limits the text to MaxStatementLength; Cancel returns null and keeps the old
        // statement.
        var statement = await Shell.Current.DisplayPromptAsync(AppResources.transfer_statement_page_title, AppResources.transfer_statement_label, initialValue: TransferManager.Statement, maxLength: StatementManager.MaxStatementLength);
        if (statement != null)
        {
            TransferManager.Statement = statement;
        }
    }

    /// <summary>
    /// The date is typed as day/month/year; empty means as soon as possible.
    /// </summary>
    private async Task EnterExecutionDate()
    {
        var text = await Shell.Current.DisplayPromptAsync(AppResources.transfer_execution_date_page_title, AppResources.transfer_execution_date_label,
            initialValue: TransferManager.ExecutionDate?.ToString("dd/MM/yyyy"), keyboard: Keyboard.Numeric);
        // Cancel leaves the date unchanged.
        if (text == null)
        {
            return;
        }

        // A blank entry clears the date.
        if (string.IsNullOrWhiteSpace(text))
        {
            TransferManager.ExecutionDate = null;
        }
        else if (DateTime.TryParseExact(text.Trim(), ["dd/MM/yyyy", "d/M/yyyy", "dd-MM-yyyy"], System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var date)
                 && date.Date >= TransferManager.ExecutionDateMin.Date && date.Date <= TransferManager.ExecutionDateMax.Date)
        {
            // Reached only when the text parses in the invariant culture with one of the three
            // formats and its day lies between ExecutionDateMin and ExecutionDateMax inclusive,
            // with the time of day ignored.
            TransferManager.ExecutionDate = date;
        }
        else
        {
            // An unreadable or out-of-range date shows an error and keeps the previous date.
            MessageHandler.Show(AppResources.transfer_message_title_wrong, AppResources.transfer_execution_date_label, MessageWidgetType.ERROR);
        }
    }

    private void OnTextsChanged()
    {
        // Raises every text derived from the manager, including the accessibility labels built
        // from them.
        foreach (var name in new[] { nameof(FromName), nameof(FromDescription), nameof(ToName), nameof(ToNumber), nameof(AccessibilityFromLabel), nameof(AccessibilityToLabel), nameof(AccessibilityStatementLabel), nameof(AccessibilityDateLabel) })
        {
            OnPropertyChanged(name);
        }
    }
}

/// <summary>
/// The transfer as the bank checked it, to sign (or to keep for later).
/// </summary>
public class TransferSummaryViewModel : BaseViewModel
{
    public TransferSummaryViewModel(ITransferManager transferManager)
    {
        TransferManager = transferManager;
        // Signing blocks the page while it runs; a failure is reported instead of being thrown.
        StartSignCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(async () =>
        {
            try
            {
                await TransferManager.InitiateSigning();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }));
        BeneficiaryVerificationMoreInfoCommand = new AsyncRelayCommand(TransferTexts.ShowBeneficiaryVerificationInfo);
    }

    public ITransferManager TransferManager { get; }

    public string FromName => TransferTexts.AccountName(TransferManager.FromAccount);
    public string FromDescription => TransferTexts.Iban(TransferManager.FromAccount?.BankAccountNumberIban);
    public string ToName => TransferTexts.ToName(TransferManager);
    public string ToNumber => TransferTexts.ToNumber(TransferManager);

    public IAsyncRelayCommand StartSignCommand { get; }
    public IAsyncRelayCommand BeneficiaryVerificationMoreInfoCommand { get; }

    /// <summary>
    /// This model does not subscribe to the manager, so its texts are raised each time the page
    /// appears.
    /// </summary>
    protected override Task OnAppearingAsync()
    {
        OnPropertyChanged(nameof(FromName));
        OnPropertyChanged(nameof(FromDescription));
        OnPropertyChanged(nameof(ToName));
        OnPropertyChanged(nameof(ToNumber));
        return Task.CompletedTask;
    }
}
