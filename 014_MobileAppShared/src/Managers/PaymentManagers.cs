using BarcodeScanning;
using CommunityToolkit.Mvvm.ComponentModel;
using MobileApp.Shared.Configuration;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Confirmation;
using MobileApp.Shared.Models.Navigation;
using MobileApp.Shared.Models.Scanning;
using MobileApp.Shared.Models.ScaSigning;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using MobileApp.Shared.Views.Phone.Common;
using DrameLix.App;
using DrameLix.Camera;
using DrameLix.Extensions;
using DrameLix.Util;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Models;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses.Parameters.RetrieveMobilePayment;
using ZalriFen.Frontend.Shared.Modules.Qr.Enums;
using ZalriFen.Frontend.Shared.Modules.Qr.Responses.Parameters.ReadQr;

namespace MobileApp.Shared.Managers;

/// <summary>
/// Mobile payments: the cards to pay with, the Bancontact payment under way, and showing or
/// hiding the balances behind the cards (showing them is signed).
/// </summary>
public partial class PaymentManager(IMobilePaymentService mobilePaymentService, ICardService cardService, IScaSignProcessor scaSignProcessor)
    : ObservableObject, IPaymentManager
{
    public bool IsUserLoggedIn => PreferencesUtils.GetBool(AppConstants.SESSION_LOGGED_IN);

    [ObservableProperty]
    public partial string PaymentId { get; set; }

    [ObservableProperty]
    public partial IEnumerable<MobilePaymentCardModel> Cards { get; set; } = [];

    [ObservableProperty]
    public partial MobilePaymentCardModel SelectedCard { get; set; }

    [ObservableProperty]
    public partial bool AreBalancesVisible { get; set; }

    public Task<CardInfoModel> GetFavoritePaymentCard()
    {
        return cardService.GetFavoritePaymentCard();
    }

    /// <summary>
    /// Signs the showing of the balances of the cards' accounts (or of the given accounts).
    /// </summary>
    public Task ShowBalances(Type initiatorPage, List<string> bankAccountNumbers = null)
    {
        var cards = Cards ?? [];
        var accounts = bankAccountNumbers ?? cards.Select(card => card.BankAccount?.BankAccountNumber).Where(number => number != null).Distinct().ToList();

        return scaSignProcessor.InitiateSigning(ScaSignType.ShowBalance, new ShowBalanceSignObject(cards.Select(card => card.HashedId).ToList(), accounts, initiatorPage));
    }

    public async Task<bool> HideBalances()
    {
        var result = await mobilePaymentService.HideBalance((Cards ?? []).Select(card => card.HashedId).ToList());
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
            return false;
        }

        AreBalancesVisible = false;
        if (result.Response.Cards != null)
        {
            Cards = result.Response.Cards;
        }

        return true;
    }

    /// <summary>
    /// Cancels the payment under way, if any, and forgets the link it came from.
    /// </summary>
    public async Task StopBancontactSession()
    {
        if (PaymentId != null)
        {
            await mobilePaymentService.CancelMobilePayment(PaymentId);
        }

        PaymentId = null;
        PreferencesUtils.Remove(AppConstants.MEM_KEY_BANCONTACT_DATA);
    }

    /// <summary>
    /// Asks the payment's state until the server stops asking to wait (at most maxPolls times); the
    /// last answer, or null after an error.
    /// </summary>
    public static async Task<GetDataMobilePaymentResponse> Poll(IMobilePaymentService mobilePaymentService, string paymentHashedId, MobilePaymentPollingAction action,
        int maxPolls = 60, CancellationToken cancellationToken = default)
    {
        for (var poll = 0; poll < maxPolls && !cancellationToken.IsCancellationRequested; poll++)
        {
            var result = await mobilePaymentService.GetDataMobilePayment(paymentHashedId, action);
            if (result.HasError)
            {
                return null;
            }

            if (!result.Response.ContinuePolling)
            {
                return result.Response;
            }

            await Task.Delay(Math.Max(100, result.Response.PollingIntervalInMs), cancellationToken);
        }

        return null;
    }

    public void Reset()
    {
        PaymentId = null;
        Cards = [];
        SelectedCard = null;
        AreBalancesVisible = false;
    }
}

/// <summary>
/// Paying a Bancontact payment (from a QR code or a link): the payment's details, choosing the card,
/// signing, then following the payment until the shop has its answer.
/// </summary>
public partial class BancontactManager(IMobilePaymentService mobilePaymentService, IPaymentManager paymentManager, IScaSignProcessor scaSignProcessor)
    : ObservableObject, IBancontactManager
{
    [ObservableProperty]
    public partial IPaymentManager PaymentManager { get; set; } = paymentManager;

    [ObservableProperty]
    public partial decimal? RequestedAmount { get; set; }

    [ObservableProperty]
    public partial decimal? FreeAmount { get; set; }

    [ObservableProperty]
    public partial string RecipientName { get; set; }

    [ObservableProperty]
    public partial string Statement { get; set; }

    [ObservableProperty]
    public partial bool IsReservation { get; set; }

    public Task StartPaymentFromQrCode(string qr) => StartPayment(qr, null);

    public Task StartPaymentFromDeeplink(string deeplink) => StartPayment(null, deeplink);

    public Task SignPayment()
    {
        return scaSignProcessor.InitiateSigning(ScaSignType.MobilePayment, new MobilePaymentSignObject(PaymentManager.PaymentId, PaymentManager.SelectedCard?.HashedId));
    }

    /// <summary>
    /// Follows the signed payment: succeeded shows the confirmation, anything else the failure page.
    /// </summary>
    public async Task StartPollingSignStatus()
    {
        var response = await PaymentManager_Poll(MobilePaymentPollingAction.SignPayment);
        var succeeded = response?.ResultCode == ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums.Results.GetDataMobilePaymentResult.Success;

        if (succeeded)
        {
            var navigator = new PageNavigator<ConfirmationPage>()
                .AddParameter("type", ConfirmationPageType.Default)
                .AddParameter("message", IsReservation ? AppResources.bancontact_reservation_succeeded : AppResources.bancontact_payment_succeeded)
                .AddParameter("iconsource", "icon_check_large")
                .AddParameter("action", AppResources.general_close);
            await this.GetDispatcher().DispatchAsync(() => navigator.Navigate());
        }
        else
        {
            await NavigationUtils.Navigate("BancontactFailurePage");
        }

        PaymentManager.PaymentId = null;
    }

    /// <summary>
    /// Opens a payment: the server reads it (a link the bank trusts opens in the browser instead),
    /// then the payment's amount, payee and statement are shown with the cards to choose from.
    /// </summary>
    private async Task StartPayment(string qrData, string deepLinkData)
    {
        var start = await mobilePaymentService.StartMobilePayment(BaseService.GetCurrentUser()?.Id, MobilePaymentFlow.Retrieve);
        if (start.HasError)
        {
            await start.ShowControllerResultMessage();
            return;
        }

        PaymentManager.Cards = start.Response.Cards ?? [];

        var retrieved = await mobilePaymentService.RetrieveMobilePayment(qrData, deepLinkData);
        if (retrieved.HasError)
        {
            await retrieved.ShowControllerResultMessage();
            return;
        }

        if (retrieved.Response.IsWhitelistPaymentUrl)
        {
            await Launcher.Default.OpenAsync(retrieved.Response.WhitelistPaymentUrl);
            return;
        }

        PaymentManager.PaymentId = retrieved.Response.PaymentHashedId;
        var data = await PaymentManager_Poll(MobilePaymentPollingAction.RetrievePayment);
        var payment = data?.ResponseParameters?.Payment;
        if (payment == null)
        {
            await NavigationUtils.Navigate("BancontactFailurePage");
            return;
        }

        RequestedAmount = payment.Amount == 0 ? null : payment.Amount;
        FreeAmount = null;
        RecipientName = payment.PayeeName;
        Statement = payment.Description;
        IsReservation = payment.PaymentType == MobilePaymentType.P2MEDS;
        PaymentManager.SelectedCard = PaymentManager.Cards.FirstOrDefault(card => card.IsFavorite) ?? PaymentManager.Cards.FirstOrDefault();

        await NavigationUtils.Navigate("BancontactCardSelectionPage");
    }

    private Task<GetDataMobilePaymentResponse> PaymentManager_Poll(MobilePaymentPollingAction action)
    {
        return Managers.PaymentManager.Poll(mobilePaymentService, PaymentManager.PaymentId, action);
    }

    public void Reset()
    {
        RequestedAmount = null;
        FreeAmount = null;
        RecipientName = null;
        Statement = null;
        IsReservation = false;
    }
}

/// <summary>
/// Receiving money: a QR code for a transfer to an account, and following a Bancontact payment to
/// the user until it is paid.
/// </summary>
public partial class ReceiveManager(IMobilePaymentService mobilePaymentService, IQrService qrService, IPaymentManager paymentManager)
    : ObservableObject, IReceiveManager
{
    private CancellationTokenSource _polling;

    [ObservableProperty]
    public partial bool IsQrScanned { get; private set; }

    [ObservableProperty]
    public partial IPaymentManager PaymentManager { get; set; } = paymentManager;

    [ObservableProperty]
    public partial decimal? Amount { get; set; }

    [ObservableProperty]
    public partial IEnumerable<MobilePaymentBankAccountModel> Accounts { get; set; } = [];

    [ObservableProperty]
    public partial MobilePaymentBankAccountModel SelectedAccount { get; set; }

    [ObservableProperty]
    public partial string Statement { get; set; }

    [ObservableProperty]
    public partial byte[] QrCode { get; set; }

    [ObservableProperty]
    public partial bool IsFixedAccount { get; set; }

    /// <summary>
    /// The accounts that may receive; an account given beforehand is fixed.
    /// </summary>
    public async Task StartReceiving(BankAccountModel bankAccount = null)
    {
        Reset();
        var start = await mobilePaymentService.StartMobilePayment(BaseService.GetCurrentUser()?.Id, MobilePaymentFlow.Initiate);
        if (start.HasError)
        {
            await start.ShowControllerResultMessage();
            return;
        }

        Accounts = start.Response.BankAccounts ?? [];
        PaymentManager.Cards = start.Response.Cards ?? [];

        if (bankAccount != null)
        {
            SelectedAccount = Accounts.FirstOrDefault(account => UtilFormatting.UnformatIBAN(account.BankAccountNumber) == UtilFormatting.UnformatIBAN(bankAccount.BankAccountNumberIban));
            IsFixedAccount = SelectedAccount != null;
        }
    }

    /// <summary>
    /// A transfer QR code (EPC) for the chosen account, amount and statement.
    /// </summary>
    public async Task GenerateQrCode()
    {
        QrCode = null;
        if (SelectedAccount == null)
        {
            return;
        }

        var result = await qrService.GenerateQr(SelectedAccount.BankAccountNumber, Amount ?? 0, Statement);
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
            return;
        }

        QrCode = result.Response.QrCode;
    }

    public void StartPollingBancontactReception()
    {
        _polling?.Cancel();
        _polling = new CancellationTokenSource();
        _ = PollReception(_polling.Token);
    }

    public void StopPollingBancontactReception()
    {
        _polling?.Cancel();
        _polling = null;
    }

    /// <summary>
    /// Follows the payment to the user until it is no longer waited for; scanned once the payer's
    /// app has it.
    /// </summary>
    private async Task PollReception(CancellationToken cancellationToken)
    {
        try
        {
            while (!cancellationToken.IsCancellationRequested && PaymentManager.PaymentId != null)
            {
                var result = await mobilePaymentService.GetDataMobilePayment(PaymentManager.PaymentId, MobilePaymentPollingAction.GetPushStatusPayment);
                if (result.HasError)
                {
                    return;
                }

                IsQrScanned = result.Response.ResponseParameters?.Payment?.PaymentStatus is not (null or MobilePaymentStatus.Unknown or MobilePaymentStatus.InitiateRequested or MobilePaymentStatus.InitiateInProgress or MobilePaymentStatus.InitiateSuccess);
                if (!result.Response.ContinuePolling)
                {
                    return;
                }

                await Task.Delay(Math.Max(100, result.Response.PollingIntervalInMs), cancellationToken);
            }
        }
        catch (TaskCanceledException)
        {
        }
    }

    public void Reset()
    {
        StopPollingBancontactReception();
        IsQrScanned = false;
        Amount = null;
        Accounts = [];
        SelectedAccount = null;
        Statement = null;
        QrCode = null;
        IsFixedAccount = false;
    }
}

/// <summary>
/// Scanning QR codes: the camera permission, then what a scanned payment code asks for (a Bancontact
/// payment, a transfer, another app); registration codes go to the caller.
/// </summary>
public partial class ScanQrManager(IQrService qrService, IBancontactManager bancontactManager, IAppManager appManager, ICameraManager cameraManager)
    : ObservableObject, IScanQrManager
{
    private ScanType _scanType;
    private Func<BarcodeResult, Task> _onAfterScan;

    [ObservableProperty]
    public partial bool HasCamera { get; set; }

    [ObservableProperty]
    public partial bool ShowPaymentInfo { get; set; }

    [ObservableProperty]
    public partial IInteraction OpenResultSheetInteraction { get; set; } = new Interaction();

    /// <summary>
    /// Without the camera permission the permission is asked for (the interaction) and scanning does
    /// not start.
    /// </summary>
    public async Task StartScanning(IInteraction openDevicePermissionInteraction, ScanType scanType, Func<BarcodeResult, Task> OnAfterScan)
    {
        _scanType = scanType;
        _onAfterScan = OnAfterScan;
        HasCamera = cameraManager?.HasCamera ?? false;

        var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
        if (status != PermissionStatus.Granted)
        {
            openDevicePermissionInteraction?.Invoke();
        }
    }

    public async Task HandleScanResult(BarcodeResult scanResult)
    {
        if (_scanType == ScanType.Payment && scanResult?.RawValue != null)
        {
            await HandlePaymentCode(scanResult.RawValue);
        }

        if (_onAfterScan != null)
        {
            await _onAfterScan(scanResult);
        }
    }

    /// <summary>
    /// Bancontact codes start the payment, transfer codes open the result sheet, Payconiq codes open
    /// its app (or its store page); others are shown as unknown.
    /// </summary>
    private async Task HandlePaymentCode(string rawValue)
    {
        var result = await qrService.ReadQrCode(rawValue);
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
            return;
        }

        switch (result.Response.QrType)
        {
            case QrType.Bancontact:
            case QrType.BancontactWhitelistUrl:
            case QrType.BancontactWeroCohabitation:
                await bancontactManager.StartPaymentFromQrCode(rawValue);
                break;
            case QrType.Payconiq when result.Response.ResponseParameters is PayconiqReadQrResponseParameters payconiq:
                if (!await appManager.OpenDeepLink(payconiq.PayconiqDeepLink))
                {
                    await appManager.OpenDeepLink(payconiq.PayconiqUrlStore);
                }

                break;
            case QrType.Unknown:
                await new ControllerResult<object> { HasError = true, Title = AppResources.scan_result_unknown, Message = AppResources.scan_result_unknown_description, DisplayType = MessageDisplayType.POPUP }
                    .ShowControllerResultMessage();
                break;
            default:
                OpenResultSheetInteraction.Invoke(result.Response);
                break;
        }
    }

    public void Reset()
    {
        _onAfterScan = null;
        ShowPaymentInfo = false;
    }
}
