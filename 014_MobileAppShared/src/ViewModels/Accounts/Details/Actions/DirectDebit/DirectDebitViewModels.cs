/*
 * Drives the direct debit screens: a list, the detail of one debit, a choice of how to refuse, and
 * an overview to sign. The list loads debits for one IBAN or for all cached accounts, then
 * rebuilds its rows locally when the active/ended tab changes, without fetching again. The other
 * view models share one IDirectDebitManager: the list stores the selected debit, the detail sets
 * the action type and refusal status, the refuse page sets the status, and the overview passes all
 * three to the signer. Reactivation skips the refuse page and goes straight to the overview.
 */
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Accounts.Details.Actions.DirectDebit;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Models;

namespace MobileApp.Shared.ViewModels.Accounts.Details.Actions.DirectDebit;

/// <summary>
/// The direct debits of the chosen account or of all accounts, active or ended (two tabs),
/// grouped by account; one opens its detail.
/// </summary>
public class AccountDetailActionDirectDebitListViewModel : BaseViewModel
{
    private readonly IDirectDebitService _directDebitService;
    private readonly IBankAccountService _bankAccountService;
    private readonly IAccountDetailManager _accountDetailManager;
    /// <summary>
    /// Holds all fetched debits of both statuses. BuildItems filters this list, so switching tabs
    /// needs no new request.
    /// </summary>
    private List<DirectDebitModel> _directDebits = [];
    private List<IListItem> _items;
    private object _selectedItem;
    /// <summary>
    /// The list starts on the active tab.
    /// </summary>
    private bool _activeSelected = true;

    public AccountDetailActionDirectDebitListViewModel(IDirectDebitService directDebitService, IBankAccountService bankAccountService, IAccountDetailManager accountDetailManager, IDirectDebitManager directDebitManager)
    {
        _directDebitService = directDebitService;
        _bankAccountService = bankAccountService;
        _accountDetailManager = accountDetailManager;
        DirectDebitManager = directDebitManager;
        SelectionChangedCommand = new AsyncRelayCommand(Select);
    }

    public IDirectDebitManager DirectDebitManager { get; }

    /// <summary>
    /// When true and an account is selected, only that account's debits are fetched.
    /// </summary>
    public bool IsSingleBankAccount { get; set; }

    /// <summary>
    /// The active direct debits are shown (else the ended ones).
    /// </summary>
    public bool ActiveSelected
    {
        get => _activeSelected;
        set
        {
            // Rebuilt only when the value actually changes.
            if (SetProperty(ref _activeSelected, value))
            {
                BuildItems();
            }
        }
    }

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

    public IAsyncRelayCommand SelectionChangedCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        SelectedItem = null;
        try
        {
            // Falls back to the IBANs of all cached accounts when single-account mode is off or no
            // account is selected.
            var ibans = IsSingleBankAccount && _accountDetailManager.SelectedAccount != null
                ? [_accountDetailManager.SelectedAccount.BankAccountNumberIban]
                : (await _bankAccountService.GetAccountsCached()).Select(account => account.BankAccountNumberIban).ToList();
            _directDebits = await _directDebitService.GetDirectDebits(ibans) ?? [];
        }
        catch (Exception exception)
        {
            // Cleared on failure, so the empty-state message shows instead of earlier debits.
            _directDebits = [];
            HandleException(exception);
        }

        BuildItems();
    }

    /// <summary>
    /// Per account its heading, then its direct debits of the tab; an empty tab says so.
    /// </summary>
    private void BuildItems()
    {
        var status = ActiveSelected ? DirectDebitStatus.Active : DirectDebitStatus.Ended;
        var items = new List<IListItem>();
        // Groups appear in the order their first debit appears, and debits without an account form
        // one group with a null key. Example: three active debits, two on account A and one on B,
        // give header A, two debits, spacer, header B, one debit, spacer, which makes seven items.
        foreach (var account in _directDebits.Where(directDebit => directDebit.Status == status).GroupBy(directDebit => directDebit.BankAccount?.BankAccountNumberIban))
        {
            var first = account.First().BankAccount;
            // The header shows the user's own name for the account, or else its type's name, taken
            // from the group's first debit, together with the formatted IBAN of the group key.
            items.Add(new DirectDebitListTransfersGroupHeader(first?.UserDescription ?? first?.TypeDescription, Transfer.TransferTexts.Iban(account.Key)));
            items.AddRange(account);
            items.Add(new Spacer());
        }

        // Every group adds at least three items, so an empty list means there is no debit of this
        // status.
        Items = items.Count > 0 ? items
            : [new EmptyListState(ActiveSelected ? AppResources.account_detail_action_direct_debit_list_page_empty_active_list : AppResources.account_detail_action_direct_debit_list_page_empty_ended_list)];
    }

    private Task Select()
    {
        // Headers, spacers and the empty state are ignored here.
        if (SelectedItem is not DirectDebitModel directDebit)
        {
            return Task.CompletedTask;
        }

        SelectedItem = null;
        return ExecuteBlockingAsync(async () =>
        {
            // Reset runs before the new debit is stored, so it cannot clear it.
            DirectDebitManager.Reset();
            DirectDebitManager.SelectedDirectDebit = directDebit;
            await Shell.Current.GoToAsync("AccountDetailActionDirectDebitDetailPage");
        });
    }
}

/// <summary>
/// One direct debit: an active one can be refused (how, next page), a refused one reactivated.
/// </summary>
public class AccountDetailActionDirectDebitDetailViewModel : BaseViewModel
{
    public AccountDetailActionDirectDebitDetailViewModel(IDirectDebitManager directDebitManager)
    {
        DirectDebitManager = directDebitManager;
        // A debit already refused, for the next collection or for all, is reactivated: it goes
        // straight to the overview with refusal status None. Otherwise the action is a refusal,
        // RefuseStatus stays null, and the refuse page asks which kind. The command is enabled
        // only when the debit allows its refusal, or the cancelling of it, to be changed.
        StartSignCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() =>
        {
            var refused = DirectDebitManager.SelectedDirectDebit?.RefusalStatus is DirectDebitRefusalStatus.RefuseNextOnly or DirectDebitRefusalStatus.RefuseAll;
            DirectDebitManager.Type = refused ? DirectDebitActionType.Reactivate : DirectDebitActionType.Refuse;
            DirectDebitManager.RefuseStatus = refused ? DirectDebitRefusalStatus.None : null;
            return Shell.Current.GoToAsync(refused ? "AccountDetailActionDirectDebitOverviewPage" : "AccountDetailActionDirectDebitRefusePage");
        }), () => DirectDebitManager.SelectedDirectDebit is { IsRefusalModifiable: true } or { IsRefusalCancelModifiable: true });
    }

    public IDirectDebitManager DirectDebitManager { get; }

    public IAsyncRelayCommand StartSignCommand { get; }

    protected override Task OnAppearingAsync()
    {
        // Rechecks CanExecute, since the selected debit may have changed since the last check.
        StartSignCommand.NotifyCanExecuteChanged();
        return Task.CompletedTask;
    }
}

/// <summary>
/// Refusing only the next collection or all of them.
/// </summary>
public class AccountDetailActionDirectDebitRefuseViewModel : BaseViewModel
{
    public AccountDetailActionDirectDebitRefuseViewModel(IDirectDebitManager directDebitManager)
    {
        // The page passes the chosen status, next collection only or all, as the command
        // parameter, and the type is set to Refuse again.
        GoToSummaryCommand = new AsyncRelayCommand<DirectDebitRefusalStatus>(status => ExecuteBlockingAsync(() =>
        {
            directDebitManager.Type = DirectDebitActionType.Refuse;
            directDebitManager.RefuseStatus = status;
            return Shell.Current.GoToAsync("AccountDetailActionDirectDebitOverviewPage");
        }));
    }

    public string Message => AppResources.account_detail_action_direct_debit_refuse_page_title;

    public IAsyncRelayCommand<DirectDebitRefusalStatus> GoToSummaryCommand { get; }
}

/// <summary>
/// The refusal or reactivation summed up, to sign.
/// </summary>
public class AccountDetailActionDirectDebitOverviewViewModel : BaseViewModel
{
    public AccountDetailActionDirectDebitOverviewViewModel(IDirectDebitManager directDebitManager, IDirectDebitSigner directDebitSigner)
    {
        DirectDebitManager = directDebitManager;
        // Prepare takes the action type, the debit and the refusal status from the shared manager,
        // and then signing starts. The command is enabled only once both a debit and a type are
        // set.
        StartSignCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(async () =>
        {
            directDebitSigner.Prepare(DirectDebitManager.Type, DirectDebitManager.SelectedDirectDebit, DirectDebitManager.RefuseStatus);
            await directDebitSigner.StartSigning();
        }), () => DirectDebitManager.SelectedDirectDebit != null && DirectDebitManager.Type != null);
    }

    public IDirectDebitManager DirectDebitManager { get; }

    public IAsyncRelayCommand StartSignCommand { get; }

    protected override Task OnAppearingAsync()
    {
        // The manager is filled by earlier pages, so CanExecute is refreshed each time this page
        // appears.
        StartSignCommand.NotifyCanExecuteChanged();
        return Task.CompletedTask;
    }
}
