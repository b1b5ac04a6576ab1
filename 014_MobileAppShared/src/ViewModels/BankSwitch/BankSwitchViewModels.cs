/*
 * Runs the bank-switch wizard. Every page reads and writes the shared bank-switch manager, so
 * answers survive moving between pages, and the last step builds the application from them. Step
 * view models share a base class that does three things: it computes the page list, with the
 * payment-order and inform pages present only when the manager shows the extended overview; it
 * numbers the current step from its own type name; and it navigates to the next route once
 * Validate passes. The conditions step has the service validate the application and hands the
 * result to the signer. The completed and refused pages leave through ReturnToInitiator, which
 * cancels the switch in the manager before navigating.
 */
using CommunityToolkit.Mvvm.Input;
using DrameLix;
using DrameLix.Util;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using MobileApp.Shared.Utils;
using MobileApp.Shared.Views.Phone.BankSwitch;
using QuaroNo.Interfaces;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Enums;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Models;

namespace MobileApp.Shared.ViewModels.BankSwitch;

/// <summary>
/// One step of a bank switch. The steps are the account type, the other bank's account
/// number and holder, the date, (for a checking account) the payment orders and whom to inform,
/// closing the old account, and the conditions; Next checks the step and opens the following one.
/// </summary>
public abstract class BankSwitchStepViewModel : BaseViewModel
{
    protected BankSwitchStepViewModel(IBankSwitchManager bankSwitchManager)
    {
        BankSwitchManager = bankSwitchManager;
        // Next is disabled while CanGoNext is false. Subclasses call NotifyCanExecuteChanged
        // whenever an input it depends on changes, since otherwise the button keeps its old state.
        NextCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(OnNext), CanGoNext);
    }

    public IBankSwitchManager BankSwitchManager { get; }

    public string StepTitle => AppResources.bank_switch;

    /// <summary>
    /// This step's number among the steps the chosen account type goes through.
    /// </summary>
    public int Progress => Steps.IndexOf(GetType().Name.Replace("ViewModel", "Page")) + 1;

    public IAsyncRelayCommand NextCommand { get; }

    /// <summary>
    /// Rebuilt on every read, so it follows ShowExtendedOverview as that changes. There are six
    /// steps without the extended pages and eight with them.
    /// </summary>
    private List<string> Steps =>
    [
        nameof(BankSwitchAccountTypePage), nameof(BankSwitchAccountNumberPage), nameof(BankSwitchAccountHolderPage), nameof(BankSwitchDateSelectionPage),
        .. BankSwitchManager.ShowExtendedOverview ? new[] { nameof(BankSwitchPaymentOrdersPage), nameof(BankSwitchInformPage) } : [],
        nameof(BankSwitchCloseAccountPage), nameof(BankSwitchConditionsPage)
    ];

    protected override Task OnAppearingAsync()
    {
        // Progress depends on the manager's state, which may have changed since this page was last
        // shown.
        OnPropertyChanged(nameof(Progress));
        NextCommand.NotifyCanExecuteChanged();
        return Task.CompletedTask;
    }

    protected virtual bool CanGoNext() => true;

    /// <summary>
    /// Checks the step; false keeps the user on it.
    /// </summary>
    protected virtual bool Validate() => true;

    protected virtual Task OnNext()
    {
        // Progress is one-based, so Steps[Progress] is the route of the following page. On the
        // date page (Progress 4), index 4 is the payment-orders page with the extended overview
        // and the close-account page without it. The conditions step overrides OnNext and never
        // reaches this line.
        return Validate() ? Shell.Current.GoToAsync(Steps[Progress]) : Task.CompletedTask;
    }

    /// <summary>
    /// A yes/no step: the answer is kept, then the next step opens.
    /// </summary>
    protected IAsyncRelayCommand Answer(Action<bool> keep, bool answer)
    {
        // The answer is stored before Next runs, so it is already in the manager when the next
        // step opens.
        return new AsyncRelayCommand(() =>
        {
            keep(answer);
            return NextCommand.ExecuteAsync(null);
        });
    }

    /// <summary>
    /// Builds the screen-reader label: the text, a comma, then the selected or not-selected
    /// wording.
    /// </summary>
    protected static string Selection(string text, bool selected) =>
        $"{text}, {(selected ? AppResources.accessibility_general_selected : AppResources.accessibility_general_not_selected)}";

    /// <summary>
    /// Ends the switch and goes back to the page it was started from (or the start of the tab).
    /// </summary>
    internal static async Task ReturnToInitiator(IBankSwitchManager manager)
    {
        // The initiator page type is read before CancelBankSwitch runs, so the value used is the
        // one from before cancelling.
        var initiator = manager.InitiatorPage;
        manager.CancelBankSwitch();
        // Only when a page of that type is still on the stack is the stack cleared against it and
        // one page taken back. Otherwise the tab pops to its root.
        if (initiator != null && Shell.Current.Navigation.NavigationStack.Any(page => page?.GetType() == initiator))
        {
            NavigationUtils.ClearNavigationStack(initiator);
            await Shell.Current.GoToAsync("..");
            return;
        }

        await Shell.Current.Navigation.PopToRootAsync();
    }
}

/// <summary>
/// What a bank switch does and asks; getting to work starts it for the account it was opened for.
/// </summary>
public class BankSwitchIntroViewModel : BaseViewModel
{
    public BankSwitchIntroViewModel(IBankSwitchManager bankSwitchManager)
    {
        BankSwitchManager = bankSwitchManager;
        // Starts the switch for the account the manager already holds, passing this page's type
        // along with it.
        ContinueCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => BankSwitchManager.StartBankSwitch(typeof(BankSwitchIntroPage), BankSwitchManager.BankAccount)));
        MoreInfoCommand = new AsyncRelayCommand(() => DisplayUtils.ShowPopup(AppResources.bank_switch_more_info_title, AppResources.bank_switch_more_info_content));
        GoBackCommand = new AsyncRelayCommand(OnCancel);
        // Back and cancel share one command, so both cancel the switch in the manager before
        // stepping back.
        CancelCommand = GoBackCommand;
    }

    public IBankSwitchManager BankSwitchManager { get; }

    public bool IsSavingAccount => BankSwitchManager.BankAccount?.Category == BankAccountCategory.Saving;

    public IAsyncRelayCommand ContinueCommand { get; }

    public IAsyncRelayCommand MoreInfoCommand { get; }

    public IAsyncRelayCommand GoBackCommand { get; }

    public IAsyncRelayCommand CancelCommand { get; }

    protected override Task OnAppearingAsync()
    {
        OnPropertyChanged(nameof(IsSavingAccount));
        return Task.CompletedTask;
    }

    private Task OnCancel()
    {
        BankSwitchManager.CancelBankSwitch();
        return Shell.Current.GoToAsync("..");
    }
}

/// <summary>
/// The user's account the money moves to, when more than one may take it.
/// </summary>
public class BankSwitchAccountSelectionViewModel : BaseViewModel
{
    private BankAccountModel _selectedAccount;

    public BankSwitchAccountSelectionViewModel(IBankSwitchManager bankSwitchManager)
    {
        BankSwitchManager = bankSwitchManager;
        // The selected account is written straight into the manager, which Next's check reads.
        // Next is re-evaluated here because that check is not a bound property.
        SelectAccountCommand = new RelayCommand(() =>
        {
            BankSwitchManager.BankAccount = SelectedAccount;
            NextCommand.NotifyCanExecuteChanged();
        });
        NextCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync(nameof(BankSwitchAccountTypePage))), () => BankSwitchManager.BankAccount != null);
    }

    public IBankSwitchManager BankSwitchManager { get; }

    /// <summary>
    /// The accounts, or the empty state when none can take a switch.
    /// </summary>
    public List<IListItem> AccountListItems => BankSwitchManager.BankAccounts?.Any() == true
        ? [.. BankSwitchManager.BankAccounts]
        : [new EmptyListState(AppResources.bank_switch_empty_state_accounts)];

    public BankAccountModel SelectedAccount
    {
        get => _selectedAccount;
        set => SetProperty(ref _selectedAccount, value);
    }

    public IRelayCommand SelectAccountCommand { get; }

    public IAsyncRelayCommand NextCommand { get; }

    protected override Task OnAppearingAsync()
    {
        OnPropertyChanged(nameof(AccountListItems));
        // Marks the account the manager already holds as selected, for example when returning to
        // this page.
        SelectedAccount = BankSwitchManager.BankAccount;
        NextCommand.NotifyCanExecuteChanged();
        return Task.CompletedTask;
    }
}

public class BankSwitchAccountTypeViewModel : BankSwitchStepViewModel
{
    public BankSwitchAccountTypeViewModel(IBankSwitchManager bankSwitchManager) : base(bankSwitchManager)
    {
        SelectCheckingAccountCommand = new RelayCommand(() => Select(true));
        SelectSavingsAccountCommand = new RelayCommand(() => Select(false));
    }

    /// <summary>
    /// Null until the user chose.
    /// </summary>
    public bool? IsCheckingAccount => BankSwitchManager.OtherAccountIsCheckingAccount;

    public string AccessibilityCheckingAccount => Selection(AppResources.bank_switch_account_type_checking, IsCheckingAccount == true);

    public string AccessibilitySavingAccount => Selection(AppResources.bank_switch_account_type_saving, IsCheckingAccount == false);

    public string AccessibilityCheckingAccountHint => AppResources.accessibility_double_tap_to_select;

    public string AccessibilitySavingAccountHint => AppResources.accessibility_double_tap_to_select;

    public IRelayCommand SelectCheckingAccountCommand { get; }

    public IRelayCommand SelectSavingsAccountCommand { get; }

    /// <summary>
    /// Next stays disabled until a type has been chosen, either way.
    /// </summary>
    protected override bool CanGoNext() => IsCheckingAccount != null;

    private void Select(bool checking)
    {
        BankSwitchManager.OtherAccountIsCheckingAccount = checking;
        // An empty name raises change for every property, so the flag and both accessibility texts
        // refresh together.
        OnPropertyChanged(string.Empty);
        NextCommand.NotifyCanExecuteChanged();
    }
}

/// <summary>
/// The other bank's account: a valid IBAN.
/// </summary>
public class BankSwitchAccountNumberViewModel : BankSwitchStepViewModel
{
    private readonly ITransferToProcessor _transferToProcessor;
    private string _accountNumberValidationMessage;

    public BankSwitchAccountNumberViewModel(IBankSwitchManager bankSwitchManager, ITransferToProcessor transferToProcessor) : base(bankSwitchManager)
    {
        _transferToProcessor = transferToProcessor;
        // The lambda discards Validate's result, so the same check can run when input is finished
        // without navigating.
        ValidateAccountNumberCommand = new RelayCommand(() => Validate());
        FinalizeInputCommand = ValidateAccountNumberCommand;
    }

    public string AccountNumber
    {
        get => BankSwitchManager.OtherAccountNumber;
        set
        {
            // Editing clears the old error, so a message shows only after the next validation.
            BankSwitchManager.OtherAccountNumber = value;
            OnPropertyChanged();
            AccountNumberValidationMessage = null;
        }
    }

    public string AccountNumberValidationMessage
    {
        get => _accountNumberValidationMessage;
        set => SetProperty(ref _accountNumberValidationMessage, value);
    }

    public IRelayCommand ValidateAccountNumberCommand { get; }

    public IRelayCommand FinalizeInputCommand { get; }

    protected override bool Validate()
    {
        // A null number is checked as empty text. On success, the formatted form replaces the
        // typed one in the manager. For that reason the application later strips it again with
        // UnformatIBAN.
        var (isValid, formatted) = _transferToProcessor.ValidateIban(AccountNumber ?? string.Empty);
        if (isValid)
        {
            BankSwitchManager.OtherAccountNumber = formatted;
            OnPropertyChanged(nameof(AccountNumber));
        }

        AccountNumberValidationMessage = isValid ? null : AppResources.bank_switch_invalid_iban;
        return isValid;
    }
}

/// <summary>
/// The holder of the other bank's account: first and last name.
/// </summary>
public class BankSwitchAccountHolderViewModel(IBankSwitchManager bankSwitchManager) : BankSwitchStepViewModel(bankSwitchManager)
{
    public string FirstName
    {
        get => BankSwitchManager.HolderFirstName;
        set
        {
            BankSwitchManager.HolderFirstName = value;
            NextCommand.NotifyCanExecuteChanged();
        }
    }

    public string LastName
    {
        get => BankSwitchManager.HolderLastName;
        set
        {
            BankSwitchManager.HolderLastName = value;
            NextCommand.NotifyCanExecuteChanged();
        }
    }

    /// <summary>
    /// Whitespace-only names count as missing. The setters re-run this check on every edit.
    /// </summary>
    protected override bool CanGoNext() => !string.IsNullOrWhiteSpace(FirstName) && !string.IsNullOrWhiteSpace(LastName);
}

/// <summary>
/// The date of the switch: within the bank's range and, when it names them, one of its dates.
/// </summary>
public class BankSwitchDateSelectionViewModel(IBankSwitchManager bankSwitchManager) : BankSwitchStepViewModel(bankSwitchManager)
{
    private string _validationMessage;

    public DateTime Date
    {
        // With no date chosen yet, the earliest allowed date is shown, and that is the date
        // Validate checks.
        get => BankSwitchManager.SwitchDate ?? BankSwitchManager.EarliestSwitchDate;
        set
        {
            // Only the day is stored; the time of day is dropped.
            BankSwitchManager.SwitchDate = value.Date;
            OnPropertyChanged();
            ValidationMessage = null;
        }
    }

    public string ValidationMessage
    {
        get => _validationMessage;
        set => SetProperty(ref _validationMessage, value);
    }

    protected override bool Validate()
    {
        var date = Date.Date;
        // Both bounds are inclusive and compared by day. The possible dates apply only when the
        // list has entries: with none, any day in range passes; with some, the day must match one
        // of them. For example, with the range 1 to 10 and possible dates 3 and 7, day 5 fails.
        var isValid = date >= BankSwitchManager.EarliestSwitchDate.Date && date <= BankSwitchManager.LatestSwitchDate.Date
                      && (BankSwitchManager.PossibleSwitchDates is not { Count: > 0 } dates || dates.Any(possible => possible.Date == date));
        ValidationMessage = isValid ? null : AppResources.bank_switch_invalid_date_selection;
        if (isValid)
        {
            // Writing the date back also stores the default earliest date when the user never
            // picked one.
            BankSwitchManager.SwitchDate = date;
        }

        return isValid;
    }
}

public class BankSwitchPaymentOrdersViewModel : BankSwitchStepViewModel
{
    public BankSwitchPaymentOrdersViewModel(IBankSwitchManager bankSwitchManager) : base(bankSwitchManager)
    {
        // Both commands set the same flag and then move on to the next step.
        YesCommand = Answer(answer => BankSwitchManager.TakeOverPaymentOrders = answer, true);
        NoCommand = Answer(answer => BankSwitchManager.TakeOverPaymentOrders = answer, false);
    }

    public IAsyncRelayCommand YesCommand { get; }

    public IAsyncRelayCommand NoCommand { get; }
}

/// <summary>
/// Whether the bank tells the creditors (direct debits) and the payers (incoming standing orders).
/// </summary>
public class BankSwitchInformViewModel : BankSwitchStepViewModel
{
    public BankSwitchInformViewModel(IBankSwitchManager bankSwitchManager) : base(bankSwitchManager)
    {
        // The toggle inverts the value read through the bool property, so an unanswered null
        // question becomes true on the first tap.
        ToggleInformCreditorsCommand = new RelayCommand(() => Toggle(() => BankSwitchManager.InformCreditors = !InformCreditors));
        ToggleInformDebitorsCommand = new RelayCommand(() => Toggle(() => BankSwitchManager.InformDebitors = !InformDebitors));
    }

    public bool InformCreditors => BankSwitchManager.InformCreditors == true;

    public bool InformDebitors => BankSwitchManager.InformDebitors == true;

    public string AccessibilityCreditors => Selection(AppResources.bank_switch_inform_creditors, InformCreditors);

    public string AccessibilityDebitors => Selection(AppResources.bank_switch_inform_debitors, InformDebitors);

    public string AccessibilityCreditorsHint => AppResources.accessibility_double_tap_to_select;

    public string AccessibilityDebitorsHint => AppResources.accessibility_double_tap_to_select;

    public MessageModel InfoMessage { get; } = new() { Type = MessageWidgetType.INFO, DisplayType = MessageDisplayType.INLINE_TEXT, Text = AppResources.bank_switch_inform_infobox };

    public IRelayCommand ToggleInformCreditorsCommand { get; }

    public IRelayCommand ToggleInformDebitorsCommand { get; }

    /// <summary>
    /// Unanswered questions are a no.
    /// </summary>
    protected override Task OnNext()
    {
        // Null answers are written back as false before moving on.
        BankSwitchManager.InformCreditors = InformCreditors;
        BankSwitchManager.InformDebitors = InformDebitors;
        return base.OnNext();
    }

    private void Toggle(Action toggle)
    {
        toggle();
        // Refreshes both flags and their accessibility texts at once.
        OnPropertyChanged(string.Empty);
    }
}

public class BankSwitchCloseAccountViewModel : BankSwitchStepViewModel
{
    public BankSwitchCloseAccountViewModel(IBankSwitchManager bankSwitchManager) : base(bankSwitchManager)
    {
        YesCommand = Answer(answer => BankSwitchManager.CloseOldAccount = answer, true);
        NoCommand = Answer(answer => BankSwitchManager.CloseOldAccount = answer, false);
    }

    public IAsyncRelayCommand YesCommand { get; }

    public IAsyncRelayCommand NoCommand { get; }
}

/// <summary>
/// The conditions of the account type (each can be opened), agreed to at once; Next has the bank
/// check the application and, when it accepts it, has it signed.
/// </summary>
public class BankSwitchConditionsViewModel : BankSwitchStepViewModel
{
    private readonly IBankSwitchService _bankSwitchService;
    private readonly IBankSwitchSigner _bankSwitchSigner;
    private readonly IPlatform _platform;
    private List<BankSwitchConditionModel> _conditions = [];

    public BankSwitchConditionsViewModel(IBankSwitchManager bankSwitchManager, IBankSwitchService bankSwitchService, IBankSwitchSigner bankSwitchSigner, IPlatform platform)
        : base(bankSwitchManager)
    {
        _bankSwitchService = bankSwitchService;
        _bankSwitchSigner = bankSwitchSigner;
        _platform = platform;
        // Goes through HasAgreed's setter, which stores the value in the manager and refreshes the
        // label and Next.
        ToggleAgreementCommand = new RelayCommand(() => HasAgreed = !HasAgreed);
        DownloadConditionCommand = new AsyncRelayCommand<BankSwitchConditionModel>(OnDownloadCondition);
    }

    public List<BankSwitchConditionModel> Conditions
    {
        get => _conditions;
        // A null list becomes an empty one, so the page always has a list.
        set => SetProperty(ref _conditions, value ?? []);
    }

    public bool HasAgreed
    {
        get => BankSwitchManager.HasAgreedToConditions;
        set
        {
            BankSwitchManager.HasAgreedToConditions = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(AccessibilityAgreement));
            NextCommand.NotifyCanExecuteChanged();
        }
    }

    public string AccessibilityAgreement => Selection(AppResources.bank_switch_conditions_agreement, HasAgreed);

    public string AccessibilityAgreementHint => AppResources.accessibility_double_tap_to_select;

    public IRelayCommand ToggleAgreementCommand { get; }

    public IAsyncRelayCommand<BankSwitchConditionModel> DownloadConditionCommand { get; }

    /// <summary>
    /// Only an explicit false means savings; a null answer is treated as checking.
    /// </summary>
    private BankSwitchAccountType AccountType => BankSwitchManager.OtherAccountIsCheckingAccount == false ? BankSwitchAccountType.Saving : BankSwitchAccountType.Checking;

    protected override async Task OnAppearingAsync()
    {
        await base.OnAppearingAsync();
        // Conditions are fetched for the current account type on each appearance. On error a
        // message shows and the previous list stays.
        var result = await _bankSwitchService.GetConditions(AccountType);
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
            return;
        }

        Conditions = result.Response.Conditions;
    }

    protected override bool CanGoNext() => HasAgreed;

    protected override async Task OnNext()
    {
        // The own account number is the IBAN, or the BBAN when there is no IBAN. The
        // extended-overview answers are sent as false whenever those pages are not part of the
        // flow, even if the manager still holds earlier answers.
        var application = new BankSwitchApplicationModel
        {
            BankSwitchAccountType = AccountType,
            SelvezoBankAccountNumber = BankSwitchManager.BankAccount?.BankAccountNumberIban ?? BankSwitchManager.BankAccount?.BankAccountNumberBban,
            OtherBankAccountNumber = UtilFormatting.UnformatIBAN(BankSwitchManager.OtherAccountNumber),
            OtherBankAccountHolderFirstName = BankSwitchManager.HolderFirstName,
            OtherBankAccountHolderLastName = BankSwitchManager.HolderLastName,
            OtherBankCloseAccount = BankSwitchManager.CloseOldAccount,
            TakeOverPaymentOrders = BankSwitchManager.ShowExtendedOverview && BankSwitchManager.TakeOverPaymentOrders,
            InformCreditorsDirectDebit = BankSwitchManager.ShowExtendedOverview && BankSwitchManager.InformCreditors == true,
            InformPayersIncomingRecurringTransfers = BankSwitchManager.ShowExtendedOverview && BankSwitchManager.InformDebitors == true,
            PreferredTransferDate = BankSwitchManager.SwitchDate ?? BankSwitchManager.EarliestSwitchDate
        };

        // Nothing is signed unless the service accepts the application. On error its message is
        // shown and the user stays on this step.
        var validation = await _bankSwitchService.ValidateBankSwitchApplication(application);
        if (validation.HasError)
        {
            await validation.ShowControllerResultMessage();
            return;
        }

        // Prepare runs first, so the signer holds the application and the id returned by
        // validation before StartSigning.
        _bankSwitchSigner.Prepare(application, validation.Response.ValidationId);
        await _bankSwitchSigner.StartSigning();
    }

    private async Task OnDownloadCondition(BankSwitchConditionModel condition)
    {
        if (condition == null)
        {
            return;
        }

        var result = await _bankSwitchService.DownloadCondition(condition.HashedId);
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
            return;
        }

        // The bytes are opened as a file named by the service, or else by the condition's hashed
        // id plus ".pdf".
        await _platform.FileManager.OpenFileFromStream(new MemoryStream(result.Response.ByteArray), result.Response.FileName ?? $"{condition.HashedId}.pdf", true);
    }
}

/// <summary>
/// The switch was sent: what follows; Ready goes back to where it started.
/// </summary>
public class BankSwitchCompletedViewModel : BaseViewModel
{
    public BankSwitchCompletedViewModel(IBankSwitchManager bankSwitchManager)
    {
        BankSwitchManager = bankSwitchManager;
        CompleteBankSwitchCommand = new AsyncRelayCommand(() => BankSwitchStepViewModel.ReturnToInitiator(BankSwitchManager));
    }

    public IBankSwitchManager BankSwitchManager { get; }

    public bool ShowCloseAccountInfo => BankSwitchManager.CloseOldAccount;

    public IAsyncRelayCommand CompleteBankSwitchCommand { get; }
}

/// <summary>
/// The bank does not allow a switch now: back, or close the switch.
/// </summary>
public class BankSwitchRefusedViewModel : BaseViewModel
{
    public BankSwitchRefusedViewModel(IBankSwitchManager bankSwitchManager)
    {
        // Return only steps back and leaves the switch in the manager, unlike Cancel, which ends
        // it.
        ReturnCommand = new AsyncRelayCommand(() => Shell.Current.GoToAsync(".."));
        CancelCommand = new AsyncRelayCommand(() => BankSwitchStepViewModel.ReturnToInitiator(bankSwitchManager));
    }

    public IAsyncRelayCommand ReturnCommand { get; }

    public IAsyncRelayCommand CancelCommand { get; }
}

/// <summary>
/// A switch sent earlier and its state; a failed one tells why and which office can help.
/// </summary>
public class BankSwitchPendingRequestViewModel : BaseViewModel
{
    private readonly IBankSwitchService _bankSwitchService;
    private readonly IBankSwitchManager _bankSwitchManager;
    private BankSwitchOverviewModel _bankSwitch;

    public BankSwitchPendingRequestViewModel(IBankSwitchService bankSwitchService, IBankSwitchManager bankSwitchManager)
    {
        _bankSwitchService = bankSwitchService;
        _bankSwitchManager = bankSwitchManager;
        ViewOfficesCommand = new AsyncRelayCommand(() => Shell.Current.GoToAsync("OfficeListPage"));
    }

    /// <summary>
    /// The switch shown: the one of the account the manager holds, else the first pending one.
    /// </summary>
    public BankSwitchOverviewModel BankSwitch
    {
        get => _bankSwitch;
        set
        {
            _bankSwitch = value;
            // A new switch raises change for every property, so all derived texts refresh at once.
            OnPropertyChanged(string.Empty);
        }
    }

    /// <summary>
    /// Only submitted, in-progress and successful switches get a banner. A failed switch, or none,
    /// gives null.
    /// </summary>
    public MessageModel StatusMessage => BankSwitch?.BankSwitchStatus switch
    {
        BankSwitchStatus.Submitted => Status(AppResources.bank_switch_status_submitted_header, AppResources.bank_switch_status_submitted_info, MessageWidgetType.INFO),
        BankSwitchStatus.InProgress => Status(AppResources.bank_switch_status_in_progress_header, AppResources.bank_switch_status_in_progress_info, MessageWidgetType.INFO),
        BankSwitchStatus.Success => Status(AppResources.bank_switch_status_success_header, AppResources.bank_switch_status_success_info, MessageWidgetType.INFO),
        _ => null
    };

    /// <summary>
    /// Null unless the switch failed. For a failed switch, known response codes pick their own
    /// text, and any other code falls back to the general failure text.
    /// </summary>
    public string FailedMessageStart => BankSwitch?.BankSwitchStatus != BankSwitchStatus.Failed ? null : BankSwitch.ResponseCode switch
    {
        BankSwitchResponseCode.Res1PayTransXok => AppResources.bank_switch_status_failed_info_res1,
        BankSwitchResponseCode.Res3AccExisNok => AppResources.bank_switch_status_failed_info_res3,
        BankSwitchResponseCode.Res4AccTypeNok => AppResources.bank_switch_status_failed_info_res4,
        BankSwitchResponseCode.Res5AccInfoNok => AppResources.bank_switch_status_failed_info_res5,
        _ => AppResources.bank_switch_status_failed_info
    };

    /// <summary>
    /// The office and closing parts follow the start, so the three pieces show together or not at
    /// all.
    /// </summary>
    public string FailedMessageOffice => FailedMessageStart == null ? null : AppResources.bank_switch_your_office;

    public string FailedMessageEnd => FailedMessageStart == null ? null : AppResources.bank_switch_status_failed_info_res_office;

    /// <summary>
    /// The details of a failed switch no longer hold.
    /// </summary>
    public bool ObfuscateData => BankSwitch?.BankSwitchStatus == BankSwitchStatus.Failed;

    public bool ShowExtendedData => BankSwitch?.BankSwitchAccountType == BankSwitchAccountType.Checking;

    /// <summary>
    /// Holders are joined by comma, each as first and last name, trimmed so a missing part leaves
    /// no stray space. No holders give an empty string.
    /// </summary>
    public string OtherBankAccountNameHolder => string.Join(", ", BankSwitch?.OtherBankAccountHolders?.Select(holder => $"{holder.FirstName} {holder.LastName}".Trim()) ?? []);

    public string OtherBankAccountNumber => UtilFormatting.FormatAccountNumber(BankSwitch?.OtherBankAccountNumber);

    public string SwitchDate => BankSwitch == null ? null : UtilFormatting.FormatDate(BankSwitch.PreferredTransferDate, UtilFormatting.DateTimeFormat.DdMMyyyy);

    public string TakeOverPaymentOrders => YesNo(BankSwitch?.TakeOverPaymentOrders);

    public string CloseOtherAccount => YesNo(BankSwitch?.OtherBankCloseAccount);

    /// <summary>
    /// Lists whom the bank informs; both flags give the two texts joined by a comma, and none gives
    /// the word for no.
    /// </summary>
    public string Inform => string.Join(", ", new[]
    {
        BankSwitch?.InformCreditorsDirectDebit == true ? AppResources.bank_switch_overview_inform_creditors : null,
        BankSwitch?.InformPayersIncomingRecurringTransfers == true ? AppResources.bank_switch_overview_inform_debitors : null
    }.Where(text => text != null).DefaultIfEmpty(AppResources.general_no));

    public IAsyncRelayCommand ViewOfficesCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        var pending = (await _bankSwitchService.GetPendingBankSwitches())?.ToList() ?? [];
        var account = _bankSwitchManager.BankAccount;
        // A null service result counts as no pending switches. The pending switch whose own
        // account IBAN matches the manager's account is preferred; with no account or no match,
        // the first one is used. With none at all the switch is null, which blanks every derived
        // text.
        BankSwitch = pending.FirstOrDefault(item => account != null && item.SelvezoBankAccount?.BankAccountNumberIban == account.BankAccountNumberIban) ?? pending.FirstOrDefault();
    }

    private static MessageModel Status(string title, string text, MessageWidgetType type) =>
        new() { Title = title, Text = text, Type = type, DisplayType = MessageDisplayType.INLINE_TEXT };

    /// <summary>
    /// Null stays null, so an unknown answer shows nothing rather than no.
    /// </summary>
    private static string YesNo(bool? value) => value == null ? null : value.Value ? AppResources.general_yes : AppResources.general_no;
}
