/*
 * Drives the standing-order screens: a list, the detail of one order, an overview for creating or
 * changing one, pages for its period, frequency, end and pause, and a summary to sign. All of them
 * share one IRecurringTransferManager that carries the selected order, the action type and the
 * values being edited. The frequency and end pages write to IRecurringTransferPeriodManager
 * instead, and the period page copies those values into the order manager only when confirmed.
 * Every route ends in ValidateRecurringTransfer, and the summary opens only when that leaves a
 * validated order, which the summary then hands to the signer.
 */
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using CommunityToolkit.Mvvm.Input;
using DrameLix.Util;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Accounts.Details.Actions.RecurringTransfers;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Transfer;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using MobileApp.Shared.ViewModels.Transfer;
using QuaroNo.Interfaces;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Enums;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;

namespace MobileApp.Shared.ViewModels.Accounts.Details.Actions.RecurringTransfers;

/// <summary>
/// The standing orders of the chosen account, or of all accounts: each opens its detail.
/// </summary>
public class AccountDetailActionRecurringTransferListViewModel : BaseViewModel
{
    private readonly IRecurringTransferService _recurringTransferService;
    private readonly IBankAccountService _bankAccountService;
    private readonly IAccountDetailManager _accountDetailManager;
    private List<IListItem> _items;
    private object _selectedItem;
    private bool _hasError;

    public AccountDetailActionRecurringTransferListViewModel(IRecurringTransferService recurringTransferService, IBankAccountService bankAccountService, IAccountDetailManager accountDetailManager, IRecurringTransferManager recurringTransferManager)
    {
        _recurringTransferService = recurringTransferService;
        _bankAccountService = bankAccountService;
        _accountDetailManager = accountDetailManager;
        RecurringTransferManager = recurringTransferManager;
        SelectionChangedCommand = new AsyncRelayCommand(Select);
        // Reset comes before Create is set, so no earlier order's values remain. The sender is
        // filled in later by the overview page.
        CreateCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(async () =>
        {
            RecurringTransferManager.Reset();
            RecurringTransferManager.Type = RecurringTransferActionType.Create;
            await Shell.Current.GoToAsync("AccountDetailActionRecurringTransferOverviewPage");
        }));
    }

    public IRecurringTransferManager RecurringTransferManager { get; }

    /// <summary>
    /// Only the chosen account's orders (opened from an account), else those of all accounts.
    /// </summary>
    public bool IsSingleBankAccount { get; set; }

    public List<IListItem> Items
    {
        get => _items;
        private set => SetProperty(ref _items, value);
    }

    public object SelectedItem
    {
        get => _selectedItem;
        set => SetProperty(ref _selectedItem, value);
    }

    /// <summary>
    /// The orders could not be fetched.
    /// </summary>
    public bool HasError
    {
        get => _hasError;
        private set => SetProperty(ref _hasError, value);
    }

    public IAsyncRelayCommand SelectionChangedCommand { get; }
    public IAsyncRelayCommand CreateCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        SelectedItem = null;
        try
        {
            // A single IBAN when opened from an account in single-account mode, or else every
            // cached account's IBAN.
            var accounts = IsSingleBankAccount && _accountDetailManager.SelectedAccount != null
                ? [_accountDetailManager.SelectedAccount.BankAccountNumberIban]
                : (await _bankAccountService.GetAccountsCached()).Select(account => account.BankAccountNumberIban).ToList();
            var result = await _recurringTransferService.GetRecurringTransfers(accounts);
            // HasError mirrors the service result, so a retry that succeeds clears it.
            HasError = result.HasError;
            // On an error, or with no orders, the empty-state item is shown. On an error the
            // service's message is shown as well.
            var transfers = result.HasError ? [] : result.Response.RecurringTransfers ?? [];
            Items = transfers.Count == 0
                ? [new EmptyListState(AppResources.account_detail_action_recurring_transfer_list_page_empty_list)]
                : transfers.Cast<IListItem>().ToList();
            if (result.HasError)
            {
                MessageHandler.Show(result);
            }
        }
        catch (Exception exception)
        {
            // An exception sets HasError but leaves Items as it was.
            HasError = true;
            HandleException(exception);
        }
    }

    private Task Select()
    {
        // Rows that are not orders, such as the empty state, are ignored.
        if (SelectedItem is not RecurringTransferModel transfer)
        {
            return Task.CompletedTask;
        }

        SelectedItem = null;
        return ExecuteBlockingAsync(async () =>
        {
            // Reset runs before the order is stored, so any action state from an earlier order is
            // dropped first.
            RecurringTransferManager.Reset();
            RecurringTransferManager.SelectedRecurringTransfer = transfer;
            await Shell.Current.GoToAsync("AccountDetailActionRecurringTransferDetailPage");
        });
    }
}

/// <summary>
/// One standing order: changed, paused (or resumed) or deleted; each is validated, then signed.
/// </summary>
public class AccountDetailActionRecurringTransferDetailViewModel : BaseViewModel
{
    private string _endDateText;

    public AccountDetailActionRecurringTransferDetailViewModel(IRecurringTransferManager recurringTransferManager)
    {
        RecurringTransferManager = recurringTransferManager;
        BeneficiaryVerificationMoreInfoCommand = new AsyncRelayCommand(TransferTexts.ShowBeneficiaryVerificationInfo);
        EditCommand = new AsyncRelayCommand(() => Start(RecurringTransferActionType.Edit, "AccountDetailActionRecurringTransferOverviewPage"));
        // When a pause is set, the action is a resume with no page of its own (null route), so it
        // is validated at once. Without a pause, the pause page opens to pick dates. ContainsPause
        // is read when the command runs, so it follows the current order.
        PauseCommand = new AsyncRelayCommand(() => Start(ContainsPause ? RecurringTransferActionType.Resume : RecurringTransferActionType.Pause,
            ContainsPause ? null : "AccountDetailActionRecurringTransferPausePage"));
        // Deleting needs no input, so it is validated straight away.
        DeleteCommand = new AsyncRelayCommand(() => Start(RecurringTransferActionType.Delete, null));
    }

    public IRecurringTransferManager RecurringTransferManager { get; }

    private RecurringTransferModel Transfer => RecurringTransferManager.SelectedRecurringTransfer;

    /// <summary>
    /// A pause is set (its dates are shown).
    /// </summary>
    public bool ContainsPause => Transfer != null && Transfer.CancellationStartDate > DateTime.MinValue && Transfer.CancellationEndDate >= Transfer.CancellationStartDate;

    public string EndDateText
    {
        get => _endDateText;
        set => SetProperty(ref _endDateText, value);
    }

    public IAsyncRelayCommand BeneficiaryVerificationMoreInfoCommand { get; }
    public IAsyncRelayCommand EditCommand { get; }
    public IAsyncRelayCommand PauseCommand { get; }
    public IAsyncRelayCommand DeleteCommand { get; }

    protected override Task OnAppearingAsync()
    {
        OnPropertyChanged(nameof(ContainsPause));
        // With a number of transfers or an end date, the shown date comes from CalculateEndDate
        // when the manager is the concrete RecurringTransferManager, and from the stored end date
        // for any other implementation. An end of DateTime.MinValue with no transfer count gives
        // the no-end text.
        EndDateText = Transfer == null ? null
            : Transfer.AmountTransfers > 0 || Transfer.EndDate > DateTime.MinValue
                ? UtilFormatting.FormatDate(RecurringTransferManager is RecurringTransferManager manager ? manager.CalculateEndDate(Transfer) : Transfer.EndDate, UtilFormatting.DateTimeFormat.DdMMyyyy)
                : AppResources.account_detail_action_recurring_transfer_detail_no_end_date;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Changing and pausing ask their input first; resuming and deleting are validated at once and summed up.
    /// </summary>
    private Task Start(RecurringTransferActionType type, string route) => ExecuteBlockingAsync(async () =>
    {
        // Read once, so the whole copy uses one order. Nothing happens without a selected order.
        var transfer = Transfer;
        if (transfer == null)
        {
            return;
        }

        RecurringTransferManager.Type = type;
        // A missing amount becomes 0, and the fixed flag follows the order's amount type.
        RecurringTransferManager.Amount = transfer.Amount ?? 0;
        RecurringTransferManager.AmountFixedSelected = transfer.AmountType == RecurringTransferAmount.Fixed;
        RecurringTransferManager.Statement = transfer.Statement;
        // The receiver is rebuilt as an unknown beneficiary from the order's credit side, with
        // only its name and account number. No credit side leaves it null.
        RecurringTransferManager.ToUnknown = transfer.TransferCredit == null ? null : new BeneficiaryModel { Name = transfer.TransferCredit.Name, BankAccountNumber = transfer.TransferCredit.BankAccountNumber };
        RecurringTransferManager.StartDate = transfer.StartDate;
        // DateTime.MinValue on the order means not set, so it becomes null in the manager.
        RecurringTransferManager.EndDate = transfer.EndDate > DateTime.MinValue ? transfer.EndDate : null;
        RecurringTransferManager.Frequency = transfer.FrequencyType;
        RecurringTransferManager.FrequencyInterval = transfer.FrequencyInterval;
        RecurringTransferManager.TransactionCount = transfer.AmountTransfers;
        // Resuming clears both pause dates, so validation sees the order without a pause. Other
        // actions carry over the current pause, if any, which the pause page then shows as its
        // starting values.
        RecurringTransferManager.StartPause = type == RecurringTransferActionType.Resume ? null : transfer.CancellationStartDate > DateTime.MinValue ? transfer.CancellationStartDate : null;
        RecurringTransferManager.EndPause = type == RecurringTransferActionType.Resume ? null : transfer.CancellationEndDate > DateTime.MinValue ? transfer.CancellationEndDate : null;
        // Edit and pause collect input on their own page and validate from there.
        if (route != null)
        {
            await Shell.Current.GoToAsync(route);
            return;
        }

        // Resume and delete are validated here. The summary opens only when validation produced an
        // order; otherwise the user stays on this page.
        await RecurringTransferManager.ValidateRecurringTransfer();
        if (RecurringTransferManager.ValidatedRecurringTransfer != null)
        {
            await Shell.Current.GoToAsync("AccountDetailActionRecurringTransferSummaryPage");
        }
    });
}

/// <summary>
/// A standing order being created or changed: amount (fixed or above), sender, receiver, statement
/// and period; validated by the bank before the summary.
/// </summary>
public class AccountDetailActionRecurringTransferOverviewViewModel : BaseViewModel
{
    public AccountDetailActionRecurringTransferOverviewViewModel(IRecurringTransferManager recurringTransferManager, IRecurringTransferPeriodManager recurringTransferPeriodManager, IAccountDetailManager accountDetailManager)
    {
        RecurringTransferManager = recurringTransferManager;
        AccountDetailManager = accountDetailManager;
        // Any change on the shared manager, including from other pages, re-raises all the text
        // properties of this page.
        RecurringTransferManager.PropertyChanged += (_, _) => OnTextsChanged();
        ToTransferFromCommand = new AsyncRelayCommand(ChooseFromAccount);
        // Opens the shared transfer-to page with the recurring-transfer type as its query
        // parameter.
        ToTransferToCommand = new AsyncRelayCommand(() => Go($"TransferToPage?type={TransferViewModelType.RecurringTransfer}"));
        // Copies the order's current period into the period manager, starting at StartDateMin when
        // no start is set. The period page edits this copy, and it only goes back to the order on
        // confirm.
        ToTransferPeriodCommand = new AsyncRelayCommand(() =>
        {
            recurringTransferPeriodManager.StartDate = RecurringTransferManager.StartDate ?? RecurringTransferManager.StartDateMin;
            recurringTransferPeriodManager.EndDate = RecurringTransferManager.EndDate;
            recurringTransferPeriodManager.TransactionCount = RecurringTransferManager.TransactionCount;
            recurringTransferPeriodManager.Frequency = RecurringTransferManager.Frequency;
            recurringTransferPeriodManager.FrequencyInterval = RecurringTransferManager.FrequencyInterval;
            recurringTransferPeriodManager.SetEndDescription();
            return Go("AccountDetailActionRecurringTransferPeriodPage");
        });
        ToTransferStatementCommand = new AsyncRelayCommand(EnterStatement);
        ToSummaryCommand = new AsyncRelayCommand(ToSummary);
        BeneficiaryVerificationMoreInfoCommand = new AsyncRelayCommand(TransferTexts.ShowBeneficiaryVerificationInfo);
    }

    public IRecurringTransferManager RecurringTransferManager { get; }

    public IAccountDetailManager AccountDetailManager { get; }

    public string FromName => TransferTexts.AccountName(RecurringTransferManager.FromAccount);
    public string FromDescription => TransferTexts.Iban(RecurringTransferManager.FromAccount?.BankAccountNumberIban);
    public string ToName => TransferTexts.ToName(RecurringTransferManager);
    public string ToNumber => TransferTexts.ToNumber(RecurringTransferManager);
    public string Statement => RecurringTransferManager.Statement;

    /// <summary>
    /// "Monthly, from 01/02/2025".
    /// </summary>
    public string PeriodDescription => RecurringTransferManager.Frequency == null || RecurringTransferManager.StartDate == null ? null
        : $"{FrequencyText(RecurringTransferManager.Frequency.Value, RecurringTransferManager.FrequencyInterval ?? 1)}, {UtilFormatting.FormatDate(RecurringTransferManager.StartDate.Value, UtilFormatting.DateTimeFormat.DdMMyyyy)}";

    public string AccessibilityFromLabel => $"{AppResources.account_detail_action_recurring_transfer_overview_from}, {FromName}";
    public string AccessibilityToLabel => $"{AppResources.account_detail_action_recurring_transfer_overview_to}, {ToName}";
    public string AccessibilityStatementLabel => $"{AppResources.account_detail_action_recurring_transfer_overview_statement}, {Statement}";
    public string AccessibilityPeriodLabel => $"{AppResources.account_detail_action_recurring_transfer_overview_period}, {PeriodDescription}";
    public string AccessibilityFromHint => AppResources.accessibility_double_tap;
    public string AccessibilityToHint => AppResources.accessibility_double_tap;
    public string AccessibilityStatementHint => AppResources.accessibility_double_tap;

    public IAsyncRelayCommand ToTransferFromCommand { get; }
    public IAsyncRelayCommand ToTransferToCommand { get; }
    public IAsyncRelayCommand ToTransferPeriodCommand { get; }
    public IAsyncRelayCommand ToTransferStatementCommand { get; }
    public IAsyncRelayCommand ToSummaryCommand { get; }
    public IAsyncRelayCommand BeneficiaryVerificationMoreInfoCommand { get; }

    /// <summary>
    /// Every-x-weeks puts the interval into its format text. Any other value, including
    /// EveryAmountOfMonths, falls to the every-x-months text. The fixed frequencies ignore the
    /// interval. Example: EveryAmountOfWeeks with 3 formats the weeks text with 3.
    /// </summary>
    public static string FrequencyText(RecurringTransferFrequency frequency, int interval) => frequency switch
    {
        RecurringTransferFrequency.Daily => AppResources.account_detail_action_recurring_transfer_frequency_daily,
        RecurringTransferFrequency.Weekly => AppResources.account_detail_action_recurring_transfer_frequency_weekly,
        RecurringTransferFrequency.Monthly => AppResources.account_detail_action_recurring_transfer_frequency_monthly,
        RecurringTransferFrequency.Yearly => AppResources.account_detail_action_recurring_transfer_frequency_yearly,
        RecurringTransferFrequency.EveryAmountOfWeeks => string.Format(AppResources.account_detail_action_recurring_transfer_frequency_every_x_weeks, interval),
        _ => string.Format(AppResources.account_detail_action_recurring_transfer_frequency_every_x_months, interval)
    };

    protected override async Task OnAppearingAsync()
    {
        // Init runs only while the manager is not initialized. A failure is handled and the page
        // goes on with what it has.
        if (!RecurringTransferManager.Initialized)
        {
            try
            {
                await RecurringTransferManager.Init();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        // Keeps a sender already chosen; otherwise it uses the selected account, then the first
        // possible sender, and it may stay null.
        RecurringTransferManager.FromAccount ??= AccountDetailManager.SelectedAccount ?? RecurringTransferManager.FromAccounts?.FirstOrDefault();
        OnTextsChanged();
    }

    /// <summary>
    /// Says what is missing; null when the bank may validate the order.
    /// </summary>
    public string ValidationMessage()
    {
        // A fixed amount must be positive. With the other amount type, any amount passes here.
        if (RecurringTransferManager.AmountFixedSelected && RecurringTransferManager.Amount <= 0)
        {
            return AppResources.transfer_amount_placeholder;
        }

        // Any one of the three kinds of receiver will do.
        if (RecurringTransferManager.ToAccount == null && RecurringTransferManager.ToBeneficiary == null && RecurringTransferManager.ToUnknown == null)
        {
            return AppResources.account_detail_action_recurring_transfer_overview_to_placeholder;
        }

        // The remaining checks belong to the manager's Validate, and its failure is reported as an
        // incomplete period.
        return RecurringTransferManager.Validate() ? null : AppResources.account_detail_action_recurring_transfer_overview_period_placeholder;
    }

    private Task ToSummary()
    {
        // Checked locally before anything is sent, and only the first problem found is shown.
        var message = ValidationMessage();
        if (message != null)
        {
            MessageHandler.Show(AppResources.transfer_message_title_wrong, message, MessageWidgetType.ERROR);
            return Task.CompletedTask;
        }

        MessageHandler.Hide();
        // Validation runs inside the beneficiary verification warning callback. ToSummary returns
        // without awaiting it, so the command can finish before validation does.
        RecurringTransferManager.BeneficiaryManager.ExecuteWithBeneficiaryVerificationWarning(async () => await ExecuteBlockingAsync(async () =>
        {
            await RecurringTransferManager.ValidateRecurringTransfer();
            if (RecurringTransferManager.ValidatedRecurringTransfer != null)
            {
                await Shell.Current.GoToAsync("AccountDetailActionRecurringTransferSummaryPage");
            }
        }));
        return Task.CompletedTask;
    }

    private Task Go(string route) => ExecuteBlockingAsync(() => Shell.Current.GoToAsync(route));

    private async Task ChooseFromAccount()
    {
        // The sheet returns the tapped label, and its index in names maps back to the account.
        // Cancelling gives a string that is not in names, so the index is -1 and nothing changes.
        var accounts = RecurringTransferManager.FromAccounts?.ToList() ?? [];
        var names = accounts.Select(account => $"{TransferTexts.AccountName(account)} {TransferTexts.Iban(account.BankAccountNumberIban)}").ToArray();
        var index = Array.IndexOf(names, await Shell.Current.DisplayActionSheetAsync(AppResources.transfer_from_page_title, AppResources.general_cancel, null, names));
        if (index >= 0)
        {
            RecurringTransferManager.FromAccount = accounts[index];
        }
    }

    private async Task EnterStatement()
    {
        // Cancelling the prompt gives null and keeps the statement. The prompt caps input at
        // StatementManager.MaxStatementLength.
        var statement = await Shell.Current.DisplayPromptAsync(AppResources.transfer_statement_page_title, AppResources.account_detail_action_recurring_transfer_overview_statement,
            initialValue: RecurringTransferManager.Statement, maxLength: StatementManager.MaxStatementLength);
        if (statement != null)
        {
            RecurringTransferManager.Statement = statement;
        }
    }

    /// <summary>
    /// All these texts read the manager, so they are re-raised together whenever it changes or the
    /// page appears.
    /// </summary>
    private void OnTextsChanged()
    {
        foreach (var name in new[] { nameof(FromName), nameof(FromDescription), nameof(ToName), nameof(ToNumber), nameof(Statement), nameof(PeriodDescription),
                     nameof(AccessibilityFromLabel), nameof(AccessibilityToLabel), nameof(AccessibilityStatementLabel), nameof(AccessibilityPeriodLabel) })
        {
            OnPropertyChanged(name);
        }
    }
}

/// <summary>
/// The period of a standing order: its start, schedule and end, taken over by the order when confirmed.
/// </summary>
public class AccountDetailActionRecurringTransferPeriodViewModel : BaseViewModel
{
    public AccountDetailActionRecurringTransferPeriodViewModel(IRecurringTransferManager recurringTransferManager, IRecurringTransferPeriodManager recurringTransferPeriodManager)
    {
        RecurringTransferManager = recurringTransferManager;
        RecurringTransferPeriodManager = recurringTransferPeriodManager;
        OnToFrequencyCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("AccountDetailActionRecurringTransferFrequencyPage")));
        OnToEndCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("AccountDetailActionRecurringTransferEndPage")));
        ConfirmPeriodCommand = new AsyncRelayCommand(Confirm);
    }

    public IRecurringTransferManager RecurringTransferManager { get; }

    public IRecurringTransferPeriodManager RecurringTransferPeriodManager { get; }

    public string AccessibilityStartDescription => $"{AppResources.account_detail_action_recurring_transfer_period_start}, {RecurringTransferPeriodManager.StartDateStringValue}";
    /// <summary>
    /// The frequency part is empty while no frequency is chosen, and the interval defaults to 1.
    /// </summary>
    public string AccessibilityFrequencyDescription => $"{AppResources.account_detail_action_recurring_transfer_period_frequency}, {(RecurringTransferPeriodManager.Frequency is { } frequency ? AccountDetailActionRecurringTransferOverviewViewModel.FrequencyText(frequency, RecurringTransferPeriodManager.FrequencyInterval ?? 1) : null)}";
    public string AccessibilityEndDescription => $"{AppResources.account_detail_action_recurring_transfer_period_end}, {RecurringTransferPeriodManager.EndDescription}";

    public IAsyncRelayCommand OnToFrequencyCommand { get; }
    public IAsyncRelayCommand OnToEndCommand { get; }
    public IAsyncRelayCommand ConfirmPeriodCommand { get; }

    protected override Task OnAppearingAsync()
    {
        // Raised on each appearance, because the frequency and end pages change the period manager
        // while this page is away.
        OnPropertyChanged(nameof(AccessibilityStartDescription));
        OnPropertyChanged(nameof(AccessibilityFrequencyDescription));
        OnPropertyChanged(nameof(AccessibilityEndDescription));
        return Task.CompletedTask;
    }

    /// <summary>
    /// A start within the bank's bounds and a schedule are needed.
    /// </summary>
    private Task Confirm()
    {
        var start = RecurringTransferPeriodManager.StartDate;
        // The start must lie, by date only, between the manager's StartDateMin and StartDateMax,
        // and a frequency must be set. Any failure shows the one frequency placeholder message.
        // Example: a start one day before StartDateMin is rejected even when a frequency is
        // chosen.
        if (start == null || start.Value.Date < RecurringTransferManager.StartDateMin.Date || start.Value.Date > RecurringTransferManager.StartDateMax.Date || RecurringTransferPeriodManager.Frequency == null)
        {
            MessageHandler.Show(null, AppResources.account_detail_action_recurring_transfer_period_frequency_placeholder, MessageWidgetType.ERROR);
            return Task.CompletedTask;
        }

        // Only here do the period values move to the order. A missing interval becomes 1, and the
        // end date and transaction count are copied as they are, including null. Each assignment
        // raises the manager's change event, which refreshes the overview texts.
        RecurringTransferManager.StartDate = start;
        RecurringTransferManager.Frequency = RecurringTransferPeriodManager.Frequency;
        RecurringTransferManager.FrequencyInterval = RecurringTransferPeriodManager.FrequencyInterval ?? 1;
        RecurringTransferManager.EndDate = RecurringTransferPeriodManager.EndDate;
        RecurringTransferManager.TransactionCount = RecurringTransferPeriodManager.TransactionCount;
        // Goes back one page, to the overview.
        return ExecuteBlockingAsync(() => Shell.Current.GoToAsync(".."));
    }
}

/// <summary>
/// How often the order runs: daily, weekly, monthly, yearly, or every so many weeks or months.
/// </summary>
public class AccountDetailActionRecurringTransferFrequencyViewModel : BaseViewModel
{
    private RecurringTransferFrequency? _selectedFrequency;
    private string _xWeeksAmount;
    private string _xMonthsAmount;

    public AccountDetailActionRecurringTransferFrequencyViewModel(IRecurringTransferPeriodManager recurringTransferPeriodManager)
    {
        RecurringTransferPeriodManager = recurringTransferPeriodManager;
        // A tap only selects; nothing is stored until Confirm.
        TapOptionCommand = new RelayCommand<RecurringTransferFrequency>(frequency => SelectedFrequency = frequency);
        ConfirmCommand = new AsyncRelayCommand(Confirm);
    }

    public IRecurringTransferPeriodManager RecurringTransferPeriodManager { get; }

    public RecurringTransferFrequency? SelectedFrequency
    {
        get => _selectedFrequency;
        set => SetProperty(ref _selectedFrequency, value);
    }

    public string XWeeksAmount { get => _xWeeksAmount; set => SetProperty(ref _xWeeksAmount, value); }

    public string XMonthsAmount { get => _xMonthsAmount; set => SetProperty(ref _xMonthsAmount, value); }

    public IRelayCommand<RecurringTransferFrequency> TapOptionCommand { get; }
    public IAsyncRelayCommand ConfirmCommand { get; }

    protected override Task OnAppearingAsync()
    {
        SelectedFrequency = RecurringTransferPeriodManager.Frequency;
        // The stored interval fills only the field of the matching frequency, and the other field
        // stays empty.
        XWeeksAmount = SelectedFrequency == RecurringTransferFrequency.EveryAmountOfWeeks ? RecurringTransferPeriodManager.FrequencyInterval?.ToString() : null;
        XMonthsAmount = SelectedFrequency == RecurringTransferFrequency.EveryAmountOfMonths ? RecurringTransferPeriodManager.FrequencyInterval?.ToString() : null;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Every so many weeks or months needs a number of at least one.
    /// </summary>
    private Task Confirm()
    {
        if (SelectedFrequency is not { } frequency)
        {
            return Task.CompletedTask;
        }

        var interval = 1;
        // The fixed frequencies use "1", so they always pass the check below. The every-x
        // frequencies parse the text the user typed. Example: "3" for every x weeks gives interval
        // 3, while "0", an empty field or letters show the error and store nothing.
        var amount = frequency switch
        {
            RecurringTransferFrequency.EveryAmountOfWeeks => XWeeksAmount,
            RecurringTransferFrequency.EveryAmountOfMonths => XMonthsAmount,
            _ => "1"
        };
        if (!int.TryParse(amount, out interval) || interval < 1)
        {
            MessageHandler.Show(null, AppResources.account_detail_action_recurring_transfer_frequency_every, MessageWidgetType.ERROR);
            return Task.CompletedTask;
        }

        // Written to the period manager only; the period page later moves it to the order.
        RecurringTransferPeriodManager.Frequency = frequency;
        RecurringTransferPeriodManager.FrequencyInterval = interval;
        return ExecuteBlockingAsync(() => Shell.Current.GoToAsync(".."));
    }
}

/// <summary>
/// How the order ends: never, on a date (after the start) or after a number of transfers.
/// </summary>
public class AccountDetailActionRecurringTransferEndViewModel : BaseViewModel
{
    /// <summary>
    /// The three choices act as radio buttons: setting one to true clears the other two through
    /// their setters, and setting one to false changes nothing else.
    /// </summary>
    private bool _defaultDateSelected = true;
    private bool _customEndDateSelected;
    private bool _transactionCountSelected;
    private DateTime _endDate;
    private string _transactionCount;

    public AccountDetailActionRecurringTransferEndViewModel(IRecurringTransferPeriodManager recurringTransferPeriodManager)
    {
        RecurringTransferPeriodManager = recurringTransferPeriodManager;
        ConfirmCommand = new AsyncRelayCommand(Confirm);
    }

    public IRecurringTransferPeriodManager RecurringTransferPeriodManager { get; }

    public bool DefaultDateSelected { get => _defaultDateSelected; set { if (SetProperty(ref _defaultDateSelected, value) && value) { CustomEndDateSelected = TransactionCountSelected = false; } } }
    public bool CustomEndDateSelected { get => _customEndDateSelected; set { if (SetProperty(ref _customEndDateSelected, value) && value) { DefaultDateSelected = TransactionCountSelected = false; } } }
    public bool TransactionCountSelected { get => _transactionCountSelected; set { if (SetProperty(ref _transactionCountSelected, value) && value) { DefaultDateSelected = CustomEndDateSelected = false; } } }

    /// <summary>
    /// The end must be at least one day after the start, or after today when no start is set.
    /// </summary>
    public DateTime MinEndDate => (RecurringTransferPeriodManager.StartDate ?? DateTime.Today).AddDays(1);

    public DateTime EndDate
    {
        get => _endDate;
        set
        {
            SetProperty(ref _endDate, value);
            OnPropertyChanged(nameof(EndDateStringValue));
        }
    }

    public string EndDateStringValue => UtilFormatting.FormatDate(EndDate, UtilFormatting.DateTimeFormat.DdMMyyyy);

    public string TransactionCount { get => _transactionCount; set => SetProperty(ref _transactionCount, value); }

    public string AccessibilityNoEndDescription => AppResources.account_detail_action_recurring_transfer_end_no_end_date;
    public string AccessibilityEndDateDescription => $"{AppResources.account_detail_action_recurring_transfer_end_end_date}, {EndDateStringValue}";
    public string AccessibilityAmountDescription => $"{AppResources.account_detail_action_recurring_transfer_end_transaction_count}, {TransactionCount}";

    public IAsyncRelayCommand ConfirmCommand { get; }

    protected override Task OnAppearingAsync()
    {
        // With no stored end date, the picker starts at the minimum.
        EndDate = RecurringTransferPeriodManager.EndDate ?? MinEndDate;
        TransactionCount = RecurringTransferPeriodManager.TransactionCount?.ToString();
        // Order matters: each true assignment clears the others, and DefaultDateSelected is set
        // last from the two results. When both an end date and a count are stored, the count wins
        // because it is set after.
        CustomEndDateSelected = RecurringTransferPeriodManager.EndDate != null;
        TransactionCountSelected = RecurringTransferPeriodManager.TransactionCount != null;
        DefaultDateSelected = !CustomEndDateSelected && !TransactionCountSelected;
        OnPropertyChanged(nameof(MinEndDate));
        return Task.CompletedTask;
    }

    private Task Confirm()
    {
        // With the default choice both the end date and the count stay null, which means the order
        // has no end.
        int? count = null;
        if (TransactionCountSelected)
        {
            // The count must parse to a whole number of at least 1. Example: "12" gives 12, while
            // "0" or "x" shows the error.
            if (!int.TryParse(TransactionCount, out var parsed) || parsed < 1)
            {
                MessageHandler.Show(null, AppResources.account_detail_action_recurring_transfer_end_transaction_count, MessageWidgetType.ERROR);
                return Task.CompletedTask;
            }

            count = parsed;
        }

        // Dates are compared without their time part.
        if (CustomEndDateSelected && EndDate.Date < MinEndDate.Date)
        {
            MessageHandler.Show(null, AppResources.account_detail_action_recurring_transfer_end_end_date, MessageWidgetType.ERROR);
            return Task.CompletedTask;
        }

        // Only the chosen kind of end is kept and the other is cleared. SetEndDescription
        // refreshes the end text shown on the period page.
        RecurringTransferPeriodManager.EndDate = CustomEndDateSelected ? EndDate : null;
        RecurringTransferPeriodManager.TransactionCount = count;
        RecurringTransferPeriodManager.SetEndDescription();
        return ExecuteBlockingAsync(() => Shell.Current.GoToAsync(".."));
    }
}

/// <summary>
/// A pause of a standing order: its end after its start, both within the order's life.
/// </summary>
public class AccountDetailActionRecurringTransferPauseViewModel : BaseViewModel
{
    private DateTime _pauseStart;
    private DateTime _pauseEnd;
    private string _errorMessage;

    public AccountDetailActionRecurringTransferPauseViewModel(IRecurringTransferManager recurringTransferManager)
    {
        RecurringTransferManager = recurringTransferManager;
        ConfirmCommand = new AsyncRelayCommand(Confirm);
    }

    public IRecurringTransferManager RecurringTransferManager { get; }

    /// <summary>
    /// A pause may start from tomorrow up to five years ahead. Its end shares that upper bound and
    /// cannot be before its start.
    /// </summary>
    public DateTime PauseStartMin => DateTime.Today.AddDays(1);
    public DateTime PauseStartMax => DateTime.Today.AddYears(5);
    public DateTime PauseEndMin => PauseStart;
    public DateTime PauseEndMax => PauseStartMax;

    public DateTime PauseStart
    {
        get => _pauseStart;
        set
        {
            SetProperty(ref _pauseStart, value);
            OnPropertyChanged(nameof(PauseStartStringValue));
            // PauseEndMin follows PauseStart, so the end picker's lower bound is refreshed with
            // it.
            OnPropertyChanged(nameof(PauseEndMin));
        }
    }

    public DateTime PauseEnd
    {
        get => _pauseEnd;
        set
        {
            SetProperty(ref _pauseEnd, value);
            OnPropertyChanged(nameof(PauseEndStringValue));
        }
    }

    public string PauseStartStringValue => UtilFormatting.FormatDate(PauseStart, UtilFormatting.DateTimeFormat.DdMMyyyy);
    public string PauseEndStringValue => UtilFormatting.FormatDate(PauseEnd, UtilFormatting.DateTimeFormat.DdMMyyyy);

    public string ErrorMessage
    {
        get => _errorMessage;
        private set => SetProperty(ref _errorMessage, value);
    }

    public IAsyncRelayCommand ConfirmCommand { get; }

    protected override Task OnAppearingAsync()
    {
        // Shows the existing pause dates; otherwise a pause that starts tomorrow and ends one
        // month later.
        PauseStart = RecurringTransferManager.StartPause ?? PauseStartMin;
        PauseEnd = RecurringTransferManager.EndPause ?? PauseStart.AddMonths(1);
        ErrorMessage = null;
        return Task.CompletedTask;
    }

    private Task Confirm()
    {
        // Checked by date only, so an end on the start day is allowed. A start before tomorrow,
        // such as a carried-over pause that has already begun, is rejected. The upper bounds are
        // not checked here.
        if (PauseEnd.Date < PauseStart.Date || PauseStart.Date < PauseStartMin.Date)
        {
            ErrorMessage = AppResources.account_detail_action_recurring_transfer_pause_end_date_error;
            return Task.CompletedTask;
        }

        ErrorMessage = null;
        // Stored in the manager before ValidateRecurringTransfer runs.
        RecurringTransferManager.StartPause = PauseStart;
        RecurringTransferManager.EndPause = PauseEnd;
        return ExecuteBlockingAsync(async () =>
        {
            await RecurringTransferManager.ValidateRecurringTransfer();
            if (RecurringTransferManager.ValidatedRecurringTransfer != null)
            {
                await Shell.Current.GoToAsync("AccountDetailActionRecurringTransferSummaryPage");
            }
        });
    }
}

/// <summary>
/// The standing order as the bank validated it, to sign.
/// </summary>
public class AccountDetailActionRecurringTransferSummaryViewModel : BaseViewModel
{
    public AccountDetailActionRecurringTransferSummaryViewModel(IRecurringTransferManager recurringTransferManager, IRecurringTransferSigner recurringTransferSigner)
    {
        RecurringTransferManager = recurringTransferManager;
        StartSignCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(async () =>
        {
            // Gives the signer the action type, the validated order and the full validation
            // response. The command is enabled only once an order is validated.
            recurringTransferSigner.Prepare(RecurringTransferManager.Type, RecurringTransferManager.ValidatedRecurringTransfer, RecurringTransferManager.ValidateRecurringTransferResponse);
            await recurringTransferSigner.StartSigning();
        }), () => RecurringTransferManager.ValidatedRecurringTransfer != null);
        BeneficiaryVerificationMoreInfoCommand = new AsyncRelayCommand(TransferTexts.ShowBeneficiaryVerificationInfo);
    }

    public IRecurringTransferManager RecurringTransferManager { get; }

    private RecurringTransferModel Validated => RecurringTransferManager.ValidatedRecurringTransfer;

    /// <summary>
    /// Formatted as euros; it is null while nothing is validated or the amount is missing.
    /// </summary>
    public string Amount => Validated?.Amount is { } amount ? UtilFormatting.FormatAmount(amount, "EUR") : null;

    /// <summary>
    /// The sender IBAN comes from the validated order's debit side, not from the manager's chosen
    /// account.
    /// </summary>
    public string FromDescription => TransferTexts.Iban(Validated?.TransferDebit?.BankAccountNumber);

    /// <summary>
    /// A set pause start alone is enough here.
    /// </summary>
    public bool ContainsPause => Validated != null && Validated.CancellationStartDate > DateTime.MinValue;

    /// <summary>
    /// Uses the same end-date rule as the detail page, applied to the validated order.
    /// </summary>
    public string EndDateText => Validated == null ? null
        : Validated.AmountTransfers > 0 || Validated.EndDate > DateTime.MinValue
            ? UtilFormatting.FormatDate(RecurringTransferManager is RecurringTransferManager manager ? manager.CalculateEndDate(Validated) : Validated.EndDate, UtilFormatting.DateTimeFormat.DdMMyyyy)
            : AppResources.account_detail_action_recurring_transfer_detail_no_end_date;

    public IAsyncRelayCommand StartSignCommand { get; }
    public IAsyncRelayCommand BeneficiaryVerificationMoreInfoCommand { get; }

    protected override Task OnAppearingAsync()
    {
        // These read ValidatedRecurringTransfer on each access, so they are re-raised whenever the
        // page appears.
        foreach (var name in new[] { nameof(Amount), nameof(FromDescription), nameof(ContainsPause), nameof(EndDateText) })
        {
            OnPropertyChanged(name);
        }

        StartSignCommand.NotifyCanExecuteChanged();
        return Task.CompletedTask;
    }
}
