/*
 * Four view models share one IInvestmentManager. The account detail and holdings pages call its
 * InitAccountDetails and then read SelectedInvestmentAccount. The holdings page writes
 * SelectedInvestmentHolding before routing to the holding detail page, which only exposes the
 * manager. The account detail and fiscal ceiling pages each fetch fiscal ceiling info for the
 * selected account's number and keep it only when the result code is Success, so a null FiscalInfo
 * means no account, no answer or a refused answer. A raise is confirmed through
 * IRaiseFiscalCeilingSigner, which is prepared with the account number and the raised ceiling
 * before signing starts.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using MobileApp.Shared.Utils;
using QuaroNo.Interfaces;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Responses;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;

namespace MobileApp.Shared.ViewModels.Investments;

// The investment accounts: an account, its holdings, one holding, and raising the fiscal
// ceiling of a pension savings account.

/// <summary>
/// An investment account: its balance and results, the way to its holdings, and to its fiscal
/// ceiling where the bank offers to raise it.
/// </summary>
public partial class InvestmentAccountDetailViewModel : BaseViewModel
{
    private readonly IBankAccountService _bankAccountService;

    public InvestmentAccountDetailViewModel(IInvestmentManager investmentManager, IBankAccountService bankAccountService)
    {
        InvestmentManager = investmentManager;
        _bankAccountService = bankAccountService;
        ToHoldingsCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("InvestmentAccountHoldingsPage")));
        // The can-execute check reads FiscalInfo, and the NotifyCanExecuteChangedFor on FiscalInfo
        // re-evaluates it each time the fetch stores a value. While FiscalInfo is null the route
        // stays disabled.
        ToFiscalCeilingCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("InvestmentFiscalCeilingPage")), () => FiscalInfo?.ShowEditFiscalCeiling == true);
    }

    public IInvestmentManager InvestmentManager { get; }

    public IAsyncRelayCommand ToHoldingsCommand { get; }

    public IAsyncRelayCommand ToFiscalCeilingCommand { get; }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ToFiscalCeilingCommand))]
    public partial GetFiscalInfoResponse FiscalInfo { get; set; }

    protected override Task OnAppearingAsync() => ExecuteBlockingAsync(async () =>
    {
        try
        {
            // InitAccountDetails runs first because SelectedInvestmentAccount is read right after
            // it. If it throws, FiscalInfo keeps its previous value and the exception goes to
            // HandleException.
            await InvestmentManager.InitAccountDetails();
            var account = InvestmentManager.SelectedInvestmentAccount;
            var fiscalInfo = account == null ? null : await _bankAccountService.GetFiscalCeilingInfo(account.BankAccountNumber);
            // Any code other than Success, or a missing account, clears FiscalInfo, which also
            // disables ToFiscalCeilingCommand. Unlike the fiscal ceiling page, this page shows no
            // message.
            FiscalInfo = fiscalInfo?.ResultCode == GeneralResultCode.Success ? fiscalInfo : null;
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    });
}

/// <summary>
/// The holdings of the investment account chosen; choosing one opens it.
/// </summary>
public partial class InvestmentAccountHoldingsViewModel : BaseViewModel
{
    public InvestmentAccountHoldingsViewModel(IInvestmentManager investmentManager)
    {
        InvestmentManager = investmentManager;
        SelectItemCommand = new AsyncRelayCommand(OnSelect);
        ShowInfoCommand = new AsyncRelayCommand(() => DisplayUtils.ShowPopup(AppResources.investments_investment_account, AppResources.investments_more_info_profitloss));
    }

    public IInvestmentManager InvestmentManager { get; }

    public IAsyncRelayCommand SelectItemCommand { get; }

    public IAsyncRelayCommand ShowInfoCommand { get; }

    [ObservableProperty]
    public partial List<IListItem> ListItems { get; set; } = [];

    [ObservableProperty]
    public partial IListItem SelectedItem { get; set; }

    protected override Task OnAppearingAsync() => ExecuteBlockingAsync(async () =>
    {
        try
        {
            await InvestmentManager.InitAccountDetails();
            var holdings = InvestmentManager.SelectedInvestmentAccount?.Holdings ?? [];
            // With no account or no holdings, the list gets a single EmptyListState item, so the
            // view has at least one row. For example, 3 holdings are copied into a new list of 3
            // items.
            ListItems = holdings.Count > 0 ? [.. holdings] : [new EmptyListState(AppResources.empty_state_investments, "icon_coin_stack")];
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    });

    private Task OnSelect()
    {
        // The empty-state row and a null selection both stop here, so tapping the placeholder does
        // nothing.
        if (SelectedItem is not InvestmentHoldingInfoModel holding)
        {
            return Task.CompletedTask;
        }

        // Clearing the selection before navigating lets the same holding be chosen again after
        // returning, because setting an unchanged value raises no change.
        SelectedItem = null;
        InvestmentManager.SelectedInvestmentHolding = holding;
        return ExecuteBlockingAsync(() => Shell.Current.GoToAsync("InvestmentHoldingDetailPage"));
    }
}

/// <summary>
/// One holding of an investment account: its value and results.
/// </summary>
public class InvestmentHoldingDetailViewModel(IInvestmentManager investmentManager) : BaseViewModel
{
    public IInvestmentManager InvestmentManager { get; } = investmentManager;
}

/// <summary>
/// The fiscal ceiling of a pension savings account: the standard one or the raised one. Choosing
/// the raised one warns, and confirming it is signed; keeping the standard one closes the page.
/// </summary>
public partial class InvestmentFiscalCeilingViewModel : BaseViewModel
{
    private readonly IBankAccountService _bankAccountService;
    private readonly IRaiseFiscalCeilingSigner _signer;

    public InvestmentFiscalCeilingViewModel(IInvestmentManager investmentManager, IBankAccountService bankAccountService, IRaiseFiscalCeilingSigner signer)
    {
        InvestmentManager = investmentManager;
        _bankAccountService = bankAccountService;
        _signer = signer;
        SelectDefaultCommand = new RelayCommand(() => IsElevationSelected = false);
        // Raising can be selected only while FiscalInfo says the ceiling can be edited. The
        // standard option has no condition and can always be selected.
        SelectElevationCommand = new RelayCommand(() => IsElevationSelected = true, () => FiscalInfo?.CanEditFiscalCeiling == true);
        ConfirmCommand = new AsyncRelayCommand(OnConfirm);
    }

    public IInvestmentManager InvestmentManager { get; }

    public IRelayCommand SelectDefaultCommand { get; }
    public IRelayCommand SelectElevationCommand { get; }
    public IAsyncRelayCommand ConfirmCommand { get; }

    public string DefaultOption => AppResources.investment_fiscal_ceiling_default_option;

    public string ElevatedOption => AppResources.investment_fiscal_ceiling_elevated_option;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SelectElevationCommand))]
    public partial GetFiscalInfoResponse FiscalInfo { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(InfoMessage))]
    public partial bool IsElevationSelected { get; set; }

    /// <summary>
    /// The warning that goes with raising the ceiling.
    /// </summary>
    public MessageModel InfoMessage => IsElevationSelected
        ? new MessageModel { Type = MessageWidgetType.WARNING, DisplayType = MessageDisplayType.INLINE_TEXT, Text = AppResources.investment_fiscal_ceiling_warning }
        : null;

    protected override Task OnAppearingAsync() => ExecuteBlockingAsync(async () =>
    {
        // Every appearance starts on the standard option, so a raise chosen on an earlier visit is
        // not carried over.
        IsElevationSelected = false;
        try
        {
            var account = InvestmentManager.SelectedInvestmentAccount;
            var fiscalInfo = account == null ? null : await _bankAccountService.GetFiscalCeilingInfo(account.BankAccountNumber);
            FiscalInfo = fiscalInfo?.ResultCode == GeneralResultCode.Success ? fiscalInfo : null;
            // An error is shown only when the service answered with a non-Success code. A null
            // answer or a missing account clears FiscalInfo without a message. The server's
            // message text is used when present, and the generic technical-difficulties text
            // otherwise.
            if (fiscalInfo != null && FiscalInfo == null)
            {
                MessageHandler.Show(AppResources.general_oops, fiscalInfo.Message?.Text ?? AppResources.general_technical_difficulties, MessageWidgetType.ERROR);
            }
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    });

    private Task OnConfirm() => ExecuteBlockingAsync(async () =>
    {
        // Both the standard option and a ceiling that cannot be edited just go back.
        // CanEditFiscalCeiling is checked again here instead of relying on the earlier selection.
        if (!IsElevationSelected || FiscalInfo?.CanEditFiscalCeiling != true)
        {
            await Shell.Current.GoToAsync("..");
            return;
        }

        // Prepare must run before StartSigning. It gives the signer the account number and the
        // RaisedCeiling value from the fetched fiscal info.
        _signer.Prepare(InvestmentManager.SelectedInvestmentAccount.BankAccountNumber, FiscalInfo.RaisedCeiling);
        await _signer.StartSigning();
    });
}
