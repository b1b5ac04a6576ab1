/*
 * Lists the possible receivers of a transfer or standing order and writes the chosen one into
 * whichever manager Type selects. Typing into NameQuery or MaskedAccountQuery only refreshes
 * CanAddBeneficiary and the add command; the list changes only when Search runs, which
 * OnAppearingAsync does after clearing the previous query, selection and verification. Picking an
 * own account or a beneficiary, or the typed pair through SelectUnknown, fills one of the
 * manager's ToAccount, ToBeneficiary or ToUnknown and clears the other two, then the page goes
 * back. The payee-name check runs on the manager's BeneficiaryManager for beneficiaries and typed
 * receivers.
 */
using CommunityToolkit.Mvvm.Input;
using DrameLix.Util;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Transfer;
using MobileApp.Shared.Models.Transfer.To;
using MobileApp.Shared.Processors;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;

namespace MobileApp.Shared.ViewModels.Transfer;

/// <summary>
/// Choosing the receiver of a transfer or standing order (Type): an own account, a beneficiary
/// found by name or account number, or a new one (a valid SEPA account and a name, saved as
/// beneficiary when asked). From a savings account only own accounts can receive.
/// </summary>
public class TransferToViewModel : BaseViewModel
{
    /// <summary>
    /// Read by bindings through the instance property NameLength, which returns this value.
    /// </summary>
    public const int MaxNameLength = 70;

    private readonly ITransferManager _transferManager;
    private readonly IRecurringTransferManager _recurringTransferManager;
    private readonly ITransferToProcessor _transferToProcessor;
    private TransferViewModelType _type;
    private string _nameQuery;
    private string _maskedAccountQuery;
    private string _accountQueryError;
    private IEnumerable<TransferToGroup> _items;
    private object _selectedItem;
    private bool _saveBeneficiary;

    public TransferToViewModel(ITransferManager transferManager, IRecurringTransferManager recurringTransferManager, ITransferToProcessor transferToProcessor)
    {
        _transferManager = transferManager;
        _recurringTransferManager = recurringTransferManager;
        _transferToProcessor = transferToProcessor;
        SearchCommand = new AsyncRelayCommand(Search);
        SelectItemCommand = new AsyncRelayCommand(SelectItem);
        // The button is enabled only while CanAddBeneficiary holds; OnSearchInputChanged calls
        // NotifyCanExecuteChanged so the button follows the typing.
        SelectUnknownCommand = new AsyncRelayCommand(SelectUnknown, () => CanAddBeneficiary);
        ValidateAccountQueryCommand = new RelayCommand(ValidateAccountQuery);
        ResetAccountQueryValidationCommand = new RelayCommand(() => AccountQueryError = null);
        // Runs the payee-name check when a field loses focus; VerifyBeneficiary does nothing until
        // CanAddBeneficiary holds.
        UnFocusedCommand = new AsyncRelayCommand(VerifyBeneficiary);
        UseBeneficiaryVerificationSuggestionCommand = new AsyncRelayCommand(UseSuggestion);
        BeneficiaryVerificationMoreInfoCommand = new AsyncRelayCommand(TransferTexts.ShowBeneficiaryVerificationInfo);
    }

    /// <summary>
    /// Whose receiver is chosen: the transfer's or the standing order's.
    /// </summary>
    public TransferViewModelType Type
    {
        get => _type;
        set
        {
            SetProperty(ref _type, value);
            // BaseTransferManager is derived from Type, so bindings to it are told too; without
            // this they would keep reading the previous manager.
            OnPropertyChanged(nameof(BaseTransferManager));
        }
    }

    /// <summary>
    /// Every read and write below goes through this, so the standing-order manager is used only
    /// when Type is RecurringTransfer; any other value selects the transfer manager.
    /// </summary>
    public IBaseTransferManager BaseTransferManager => Type == TransferViewModelType.RecurringTransfer ? _recurringTransferManager : _transferManager;

    public int NameLength => MaxNameLength;

    public string NameQuery
    {
        get => _nameQuery;
        set
        {
            SetProperty(ref _nameQuery, value);
            // Only the add state is refreshed here; Items keeps its old content until
            // SearchCommand runs.
            OnSearchInputChanged();
        }
    }

    /// <summary>
    /// The account number as typed (formatted once it is valid).
    /// </summary>
    public string MaskedAccountQuery
    {
        get => _maskedAccountQuery;
        set
        {
            SetProperty(ref _maskedAccountQuery, value);
            // AccountQueryIso is computed from the typed text, so it is raised on every edit.
            OnPropertyChanged(nameof(AccountQueryIso));
            OnSearchInputChanged();
        }
    }

    public string AccountQueryIso => _transferToProcessor.GetSepaIso(MaskedAccountQuery);

    public string AccountQueryError
    {
        get => _accountQueryError;
        private set => SetProperty(ref _accountQueryError, value);
    }

    public IEnumerable<TransferToGroup> Items
    {
        get => _items;
        private set => SetProperty(ref _items, value);
    }

    public object SelectedItem
    {
        get => _selectedItem;
        set => SetProperty(ref _selectedItem, value);
    }

    public bool SaveBeneficiary
    {
        get => _saveBeneficiary;
        set => SetProperty(ref _saveBeneficiary, value);
    }

    /// <summary>
    /// False when no from account is set, because the null-conditional yields a null category.
    /// </summary>
    public bool IsSavingFromAccountSelected => BaseTransferManager.FromAccount?.Category == BankAccountCategory.Saving;

    public bool HasEligibleAccounts => EligibleAccounts.Any();

    /// <summary>
    /// Text made only of whitespace counts as no query.
    /// </summary>
    private bool HasQuery => !string.IsNullOrWhiteSpace(NameQuery) || !string.IsNullOrWhiteSpace(MaskedAccountQuery);

    /// <summary>
    /// A name and a valid SEPA account number were typed: they can be the receiver.
    /// </summary>
    public bool CanAddBeneficiary => !IsSavingFromAccountSelected && !string.IsNullOrWhiteSpace(NameQuery)
        && _transferToProcessor.ValidateIban(MaskedAccountQuery).isValid && _transferToProcessor.IsSepaIban(MaskedAccountQuery);

    /// <summary>
    /// With a query, Search always builds one SearchResults group, so an empty result shows here as
    /// a group with Count 0.
    /// </summary>
    public bool ShowSearchEmpty => HasQuery && (Items == null || !Items.Any(group => group.Count > 0));

    /// <summary>
    /// Never shown when sending from a savings account; otherwise shown before typing and when a
    /// search finds nothing.
    /// </summary>
    public bool ShowSearchInfo => !IsSavingFromAccountSelected && (!HasQuery || ShowSearchEmpty);

    public IAsyncRelayCommand SearchCommand { get; }
    public IAsyncRelayCommand SelectItemCommand { get; }
    public IAsyncRelayCommand SelectUnknownCommand { get; }
    public IRelayCommand ValidateAccountQueryCommand { get; }
    public IRelayCommand ResetAccountQueryValidationCommand { get; }
    public IAsyncRelayCommand UnFocusedCommand { get; }
    public IAsyncRelayCommand UseBeneficiaryVerificationSuggestionCommand { get; }
    public IAsyncRelayCommand BeneficiaryVerificationMoreInfoCommand { get; }

    /// <summary>
    /// Leaves out the account the money comes from, comparing both numbers after the same
    /// UnformatIBAN call; a null ToAccounts gives an empty list.
    /// </summary>
    private IEnumerable<BankAccountModel> EligibleAccounts => (BaseTransferManager.ToAccounts ?? [])
        .Where(account => UtilFormatting.UnformatIBAN(account.BankAccountNumberIban) != UtilFormatting.UnformatIBAN(BaseTransferManager.FromAccount?.BankAccountNumberIban));

    /// <summary>
    /// The manager keeps beneficiaries in groups; they are flattened into one sequence, and a null
    /// collection gives an empty one.
    /// </summary>
    private IEnumerable<BeneficiaryModel> AllBeneficiaries => (BaseTransferManager.Beneficiaries ?? []).SelectMany(group => group);

    protected override async Task OnAppearingAsync()
    {
        // Everything from an earlier visit is cleared first, so an old query, selection or name
        // check never carries over to a new receiver choice.
        SelectedItem = null;
        NameQuery = null;
        MaskedAccountQuery = null;
        AccountQueryError = null;
        SaveBeneficiary = false;
        BaseTransferManager.BeneficiaryManager.BeneficiaryVerification = null;
        // Runs after the reset, so the unfiltered list of own accounts and beneficiaries is shown.
        await Search();
        // Nothing else here raises these two, and the from account may have changed since the last
        // visit.
        OnPropertyChanged(nameof(IsSavingFromAccountSelected));
        OnPropertyChanged(nameof(HasEligibleAccounts));
    }

    /// <summary>
    /// Without a query the own accounts and the beneficiaries; with one, those whose name or account
    /// number holds it (a savings account only lists the own accounts).
    /// </summary>
    private Task Search()
    {
        var accounts = EligibleAccounts.ToList();
        // From a savings account the beneficiary list stays empty, so only own accounts can
        // appear.
        var beneficiaries = IsSavingFromAccountSelected ? [] : AllBeneficiaries.ToList();
        if (!HasQuery)
        {
            // Empty groups are dropped: with no beneficiaries only the Accounts group remains, and
            // with nothing at all Items is an empty list.
            Items = new[]
            {
                new TransferToGroup(ToGroupType.Accounts, AppResources.transfer_to_bank_accounts, accounts),
                new TransferToGroup(ToGroupType.Beneficiaries, AppResources.transfer_to_beneficiaries, beneficiaries)
            }.Where(group => group.Count > 0).ToList();
        }
        else
        {
            // The typed number and each item's number both go through UnformatIBAN, so they are
            // compared in the same form.
            var name = NameQuery?.Trim();
            var number = UtilFormatting.UnformatIBAN(MaskedAccountQuery ?? string.Empty);
            // A blank part of the query matches everything, and both parts must match. Example:
            // name "jan" with no number keeps every item whose name contains "Jan" in any case.
            bool Matches(string itemName, string itemNumber) =>
                (string.IsNullOrEmpty(name) || (itemName ?? string.Empty).Contains(name, StringComparison.OrdinalIgnoreCase))
                && (string.IsNullOrEmpty(number) || UtilFormatting.UnformatIBAN(itemNumber ?? string.Empty).Contains(number, StringComparison.OrdinalIgnoreCase));
            // Accounts are listed before beneficiaries; Cast<object> lets both types share one
            // group.
            var results = accounts.Where(account => Matches(TransferTexts.AccountName(account), account.BankAccountNumberIban)).Cast<object>()
                .Concat(beneficiaries.Where(beneficiary => Matches(beneficiary.Name, beneficiary.BankAccountNumber)));
            Items = [new TransferToGroup(ToGroupType.SearchResults, AppResources.transfer_to_search_results, results)];
        }

        // These flags are computed from Items, so they are raised after every rebuild.
        OnSearchStateChanged();
        return Task.CompletedTask;
    }

    private async Task SelectItem()
    {
        // The runtime type of the selection decides which receiver slot is filled; anything else,
        // null included, returns without navigating.
        switch (SelectedItem)
        {
            case BankAccountModel account:
                // Exactly one slot is set and the others are cleared, so TransferTexts.ToName and
                // ToNumber read the new choice.
                BaseTransferManager.ToAccount = account;
                BaseTransferManager.ToBeneficiary = null;
                BaseTransferManager.ToUnknown = null;
                // An own account needs no payee-name check, so any earlier result is dropped.
                BaseTransferManager.BeneficiaryManager.BeneficiaryVerification = null;
                break;
            case BeneficiaryModel beneficiary:
                BaseTransferManager.ToAccount = null;
                BaseTransferManager.ToBeneficiary = beneficiary;
                BaseTransferManager.ToUnknown = null;
                // Awaited before navigating, so the check has finished when the previous page is
                // shown again.
                await BaseTransferManager.BeneficiaryManager.VerifyBeneficiary(beneficiary.Name, beneficiary.BankAccountNumber);
                break;
            default:
                return;
        }

        await ExecuteBlockingAsync(() => Shell.Current.GoToAsync(".."));
    }

    /// <summary>
    /// The typed name and account become the receiver (saved as beneficiary when asked).
    /// </summary>
    private async Task SelectUnknown()
    {
        // The command's CanExecute uses the same condition; the check is repeated at run time.
        if (!CanAddBeneficiary)
        {
            return;
        }

        // The check uses the same trimmed name and unformatted number that ToUnknown receives
        // below.
        await VerifyBeneficiary();
        BaseTransferManager.ToAccount = null;
        BaseTransferManager.ToBeneficiary = null;
        // IsSepa and IsIban can be fixed to true because CanAddBeneficiary required a valid SEPA
        // IBAN.
        BaseTransferManager.ToUnknown = new BeneficiaryModel { Name = NameQuery.Trim(), BankAccountNumber = UtilFormatting.UnformatIBAN(MaskedAccountQuery), CountryIso = AccountQueryIso, IsSepa = true, IsIban = true };
        // Only the user's choice is handed over here; the manager keeps it with the unknown
        // receiver.
        BaseTransferManager.ShouldSaveUnknown = SaveBeneficiary;
        await ExecuteBlockingAsync(() => Shell.Current.GoToAsync(".."));
    }

    /// <summary>
    /// An account number that is no valid IBAN says so; a Belgian account number (BBAN) is turned into its IBAN.
    /// </summary>
    private void ValidateAccountQuery()
    {
        // Clearing the field also clears any error.
        if (string.IsNullOrWhiteSpace(MaskedAccountQuery))
        {
            AccountQueryError = null;
            return;
        }

        // The text is tried as an IBAN first; the BBAN conversion runs only when that fails.
        var (isValid, formatted) = _transferToProcessor.ValidateIban(MaskedAccountQuery);
        if (!isValid)
        {
            (isValid, formatted) = _transferToProcessor.ValidateAndConvertBban(MaskedAccountQuery);
        }

        if (!isValid)
        {
            AccountQueryError = AppResources.transfer_to_account_error_iban;
            return;
        }

        // Going through the setter re-raises AccountQueryIso and CanAddBeneficiary for the
        // reformatted number.
        MaskedAccountQuery = formatted;
        // A valid IBAN outside SEPA gets its own error, and CanAddBeneficiary stays false for it.
        AccountQueryError = _transferToProcessor.IsSepaIban(formatted) ? null : AppResources.transfer_to_account_error_international;
    }

    private Task VerifyBeneficiary() => CanAddBeneficiary
        ? BaseTransferManager.BeneficiaryManager.VerifyBeneficiary(NameQuery.Trim(), UtilFormatting.UnformatIBAN(MaskedAccountQuery))
        : Task.CompletedTask;

    private async Task UseSuggestion()
    {
        // The name offered by the last check; a null or empty suggestion changes nothing.
        var suggested = BaseTransferManager.BeneficiaryManager.BeneficiaryVerification?.SuggestedName;
        if (!string.IsNullOrEmpty(suggested))
        {
            // Setting NameQuery first refreshes CanAddBeneficiary, so the new check runs with the
            // suggested name.
            NameQuery = suggested;
            await VerifyBeneficiary();
        }
    }

    private void OnSearchInputChanged()
    {
        // CanAddBeneficiary is computed, so its change must be raised by hand.
        OnPropertyChanged(nameof(CanAddBeneficiary));
        SelectUnknownCommand.NotifyCanExecuteChanged();
    }

    private void OnSearchStateChanged()
    {
        OnPropertyChanged(nameof(ShowSearchEmpty));
        OnPropertyChanged(nameof(ShowSearchInfo));
        OnPropertyChanged(nameof(CanAddBeneficiary));
    }
}
