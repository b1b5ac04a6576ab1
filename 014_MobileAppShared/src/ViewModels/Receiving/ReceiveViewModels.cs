using System.ComponentModel;
using System.Globalization;
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using MobileApp.Shared.Views.Phone.Receiving;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Models;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses.Parameters.RetrieveMobilePayment;

namespace MobileApp.Shared.ViewModels.Receiving;

/// <summary>
/// Receiving money, first step: the amount and statement asked for, and the cards
/// (Bancontact) and the accounts (transfer QR code) that may receive, as the receive manager started them; the balances behind them can be shown (signed) or hidden.
/// </summary>
public class ReceiveCardOrAccountSelectionViewModel : BaseViewModel
{
    private IEnumerable<object> _items;
    private object _selectedItem;

    public ReceiveCardOrAccountSelectionViewModel(IReceiveManager receiveManager)
    {
        ReceiveManager = receiveManager;
        SelectItemCommand = new AsyncRelayCommand(SelectItem);
        ShowBalancesCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => ReceiveManager.PaymentManager.ShowBalances(typeof(ReceiveCardOrAccountSelectionPage), ReceiveManager.Accounts.Select(account => account.BankAccountNumber).ToList())));
        HideBalancesCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => ReceiveManager.PaymentManager.HideBalances()));
        if (ReceiveManager is INotifyPropertyChanged receive)
        {
            receive.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(IReceiveManager.Accounts)) BuildItems(); };
        }
        if (ReceiveManager.PaymentManager is INotifyPropertyChanged payment)
        {
            payment.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(IPaymentManager.Cards)) BuildItems(); };
        }
    }

    public IReceiveManager ReceiveManager { get; }

    /// <summary>
    /// The amount the payer is asked for, as typed (a comma or a point before the cents).
    /// </summary>
    public string Amount
    {
        get => ReceiveManager.Amount?.ToString(CultureInfo.InvariantCulture);
        set => ReceiveManager.Amount = decimal.TryParse(value?.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out var amount) ? amount : null;
    }

    /// <summary>
    /// The cards then the accounts, each under its heading; null until the manager has them.
    /// </summary>
    public IEnumerable<object> Items
    {
        get => _items;
        private set => SetProperty(ref _items, value);
    }

    public object SelectedItem
    {
        get => _selectedItem;
        set => SetProperty(ref _selectedItem, value);
    }

    public IAsyncRelayCommand SelectItemCommand { get; }
    public IAsyncRelayCommand ShowBalancesCommand { get; }
    public IAsyncRelayCommand HideBalancesCommand { get; }

    protected override Task OnAppearingAsync()
    {
        SelectedItem = null;
        BuildItems();
        return Task.CompletedTask;
    }

    private void BuildItems()
    {
        var cards = ReceiveManager.PaymentManager.Cards?.ToList() ?? [];
        var accounts = ReceiveManager.Accounts?.ToList() ?? [];
        var items = new List<object>();
        if (cards.Count > 0)
        {
            items.Add(new ListLabel(AppResources.bancontact_receive_by_card));
            items.AddRange(cards);
        }
        if (accounts.Count > 0)
        {
            items.Add(new ListLabel(AppResources.bancontact_receive_by_account));
            items.AddRange(accounts);
        }
        if (items.Count == 0)
        {
            MessageHandler.Show(null, AppResources.empty_state_accounts, MessageWidgetType.INFO);
        }
        Items = items;
    }

    /// <summary>
    /// A card receives by Bancontact, an account by a transfer QR code: either opens the QR code.
    /// </summary>
    private Task SelectItem()
    {
        var item = SelectedItem;
        switch (item)
        {
            case MobilePaymentCardModel card:
                ReceiveManager.PaymentManager.SelectedCard = card;
                ReceiveManager.SelectedAccount = null;
                break;
            case MobilePaymentBankAccountModel account:
                ReceiveManager.PaymentManager.SelectedCard = null;
                ReceiveManager.SelectedAccount = account;
                break;
            default:
                return Task.CompletedTask;
        }

        ReceiveManager.QrCode = null;
        return ExecuteBlockingAsync(() => Shell.Current.GoToAsync(nameof(ReceiveQrPage)));
    }
}

/// <summary>
/// The QR code the payer scans: a Bancontact payment request for a card (followed until the payer's app
/// has it) or a transfer QR code (EPC) for an account, which can also be shared.
/// </summary>
public class ReceiveQrViewModel : BaseViewModel
{
    private readonly IMobilePaymentService _mobilePaymentService;

    public ReceiveQrViewModel(IReceiveManager receiveManager, IMobilePaymentService mobilePaymentService)
    {
        ReceiveManager = receiveManager;
        _mobilePaymentService = mobilePaymentService;
        CancelCommand = new RelayCommand(Cancel);
        ShareCommand = new AsyncRelayCommand(Share);
        ShowDetailCommand = new AsyncRelayCommand(() => DisplayUtils.ShowPopup(AppResources.receive_request_payment, $"€ {ReceiveManager.Amount ?? 0:N2}\n{ReceiveManager.Statement}"));
    }

    public IReceiveManager ReceiveManager { get; }

    private bool IsCard => ReceiveManager.PaymentManager.SelectedCard != null;

    public string Header => IsCard ? AppResources.receive_let_scan : AppResources.receive_let_scan_or_share;

    /// <summary>
    /// A transfer QR code is read by any banking app: said above the amount.
    /// </summary>
    public string EPCInfoMessage => IsCard ? null : AppResources.receive_info;

    public IRelayCommand CancelCommand { get; }
    public IAsyncRelayCommand ShareCommand { get; }
    public IAsyncRelayCommand ShowDetailCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        OnPropertyChanged(nameof(Header));
        OnPropertyChanged(nameof(EPCInfoMessage));
        if (ReceiveManager.QrCode != null)
        {
            return;
        }

        try
        {
            if (IsCard)
            {
                await InitiateBancontactPayment();
            }
            else
            {
                await ReceiveManager.GenerateQrCode();
            }
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    }

    protected override Task OnDisappearingAsync()
    {
        ReceiveManager.StopPollingBancontactReception();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Asks the bank for a payment request to the card, waits for its QR code, then follows the payment.
    /// </summary>
    private async Task InitiateBancontactPayment()
    {
        var initiated = await _mobilePaymentService.InitiateMobilePayment(ReceiveManager.PaymentManager.SelectedCard.HashedId, ReceiveManager.Amount ?? 0, ReceiveManager.Statement);
        if (initiated.HasError)
        {
            await initiated.ShowControllerResultMessage();
            await Shell.Current.GoToAsync("..");
            return;
        }

        ReceiveManager.PaymentManager.PaymentId = initiated.Response.PaymentHashedId;
        var data = await PaymentManager.Poll(_mobilePaymentService, initiated.Response.PaymentHashedId, MobilePaymentPollingAction.InitiatePayment);
        if (data?.ResponseParameters is not InitiateGetDataMobilePaymentResponseParameters { QrCode: not null } parameters)
        {
            MessageHandler.Show(AppResources.general_oops, AppResources.general_technical_difficulties, MessageWidgetType.ERROR);
            return;
        }

        ReceiveManager.QrCode = parameters.QrCode;
        ReceiveManager.StartPollingBancontactReception();
    }

    private void Cancel()
    {
        RequestBottomSheetConfirmation(AppResources.payment_cancel_reception, AppResources.payment_cancel_reception_confirmation, async () =>
        {
            ReceiveManager.StopPollingBancontactReception();
            await ReceiveManager.PaymentManager.StopBancontactSession();
            ReceiveManager.QrCode = null;
            await Shell.Current.GoToAsync("..");
        });
    }

    /// <summary>
    /// Shares the QR code as an image with the text that explains it.
    /// </summary>
    private Task Share()
    {
        if (ReceiveManager.QrCode == null)
        {
            return Task.CompletedTask;
        }

        return ExecuteBlockingAsync(async () =>
        {
            try
            {
                var file = Path.Combine(FileSystem.CacheDirectory, "receive_qr.png");
                await File.WriteAllBytesAsync(file, ReceiveManager.QrCode);
                await Microsoft.Maui.ApplicationModel.DataTransfer.Share.Default.RequestAsync(new Microsoft.Maui.ApplicationModel.DataTransfer.ShareFileRequest(AppResources.receive_share_text, new ShareFile(file)));
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        });
    }
}
