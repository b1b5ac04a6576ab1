/*
 * Backs the paying tab. On each appearance it reads the professional and payment-files flags from
 * PreferencesUtils and initialises the stored transfer manager. It initialises the payment file
 * manager only when both flags are true, and each fetch has its own flag for the view. The
 * commands route through a shared Navigate helper that can first run a preparing step, such as
 * initialising the transfer manager or starting the receive flow. Two commands show an
 * available-soon popup instead of routing.
 */
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Configuration;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Utils;
using DrameLix.Util;

namespace MobileApp.Shared.ViewModels.Main;

/// <summary>
/// The paying tab: the ways to pay (transfer, scan, receive, standing orders, direct debits,
/// scheduled payments) and the stored transfers and payment files waiting for the user.
/// </summary>
public class PaymentsViewModel : BaseViewModel
{
    private readonly ITransferManager _transferManager;
    private bool _isFetchingStoredTransfers;
    private bool _isFetchingPaymentFiles;
    private bool _isProfessional;
    private bool _isPaymentFilesEnabled;

    public PaymentsViewModel(IStoredTransferManager storedTransferManager, IPaymentFileManager paymentFileManager, ITransferManager transferManager, IReceiveManager receiveManager)
    {
        StoredTransferManager = storedTransferManager;
        PaymentFileManager = paymentFileManager;
        _transferManager = transferManager;

        // Navigate runs prepare before the route, so the transfer manager is initialised first. If
        // Init throws, the page is not opened.
        GoToTransferCommand = new AsyncRelayCommand(() => Navigate("TransferOverviewPage", () => _transferManager.Init()));
        GoToPayCommand = new AsyncRelayCommand(() => Navigate("ScanQrInfoPage"));
        // receiveManager is captured only by this lambda and kept in no field, so StartReceiving
        // runs on every tap before the page opens.
        GoToReceiveCommand = new AsyncRelayCommand(() => Navigate("ReceiveCardOrAccountSelectionPage", () => receiveManager.StartReceiving()));
        GoToRecurringTransfersCommand = new AsyncRelayCommand(() => Navigate("AccountDetailActionRecurringTransferListPage"));
        GoToDirectDebitsCommand = new AsyncRelayCommand(() => Navigate("AccountDetailActionDirectDebitListPage"));
        GoToScheduledTransactionsCommand = new AsyncRelayCommand(() => DisplayUtils.ShowPopup(AppResources.account_detail_scheduled_transactions_overview_page_title, AppResources.general_available_soon));
        GoToTransfersCommand = new AsyncRelayCommand(() => Navigate("TransfersToSignPage"));
        GoToPaymentFilesCommand = new AsyncRelayCommand(() => Navigate("PaymentFilesOverviewPage"));
        GoToUnderConstructionCommand = new AsyncRelayCommand(() => DisplayUtils.ShowPopup(AppResources.paying_paymentfiles, AppResources.general_available_soon));
    }

    public IStoredTransferManager StoredTransferManager { get; }

    public IPaymentFileManager PaymentFileManager { get; }

    public bool IsFetchingStoredTransfers
    {
        get => _isFetchingStoredTransfers;
        set => SetProperty(ref _isFetchingStoredTransfers, value);
    }

    public bool IsFetchingPaymentFiles
    {
        get => _isFetchingPaymentFiles;
        set => SetProperty(ref _isFetchingPaymentFiles, value);
    }

    /// <summary>
    /// Logged in with a professional subscription (payment files are for them).
    /// </summary>
    public bool IsProfessional
    {
        get => _isProfessional;
        set => SetProperty(ref _isProfessional, value);
    }

    public bool IsPaymentFilesEnabled
    {
        get => _isPaymentFilesEnabled;
        set => SetProperty(ref _isPaymentFilesEnabled, value);
    }

    public IAsyncRelayCommand GoToTransferCommand { get; }
    public IAsyncRelayCommand GoToPayCommand { get; }
    public IAsyncRelayCommand GoToReceiveCommand { get; }
    public IAsyncRelayCommand GoToRecurringTransfersCommand { get; }
    public IAsyncRelayCommand GoToDirectDebitsCommand { get; }
    public IAsyncRelayCommand GoToScheduledTransactionsCommand { get; }
    public IAsyncRelayCommand GoToTransfersCommand { get; }
    public IAsyncRelayCommand GoToPaymentFilesCommand { get; }
    public IAsyncRelayCommand GoToUnderConstructionCommand { get; }

    /// <summary>
    /// Counts what waits: the stored transfers, and for a professional with payment files enabled
    /// the payment files.
    /// </summary>
    protected override async Task OnAppearingAsync()
    {
        // The flags are read on every appearance. A subscription switch on the profile tab, which
        // rewrites IsProfessionalSubscription, shows here the next time this tab appears.
        IsProfessional = PreferencesUtils.GetBool("IsProfessionalSubscription");
        IsPaymentFilesEnabled = PreferencesUtils.GetBool(AppConstants.FEATURE_FLAG_PAYMENT_FILES);

        // The flag is cleared in finally, so it is reset even when Init throws.
        IsFetchingStoredTransfers = true;
        try
        {
            await StoredTransferManager.Init();
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
        finally
        {
            IsFetchingStoredTransfers = false;
        }

        // Payment files are fetched only for a professional with the feature flag set. Otherwise
        // IsFetchingPaymentFiles stays false and PaymentFileManager is not touched.
        if (!IsProfessional || !IsPaymentFilesEnabled)
        {
            return;
        }

        IsFetchingPaymentFiles = true;
        try
        {
            await PaymentFileManager.Init();
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
        finally
        {
            IsFetchingPaymentFiles = false;
        }
    }

    private Task Navigate(string route, Func<Task> prepare = null)
    {
        return ExecuteBlockingAsync(async () =>
        {
            try
            {
                // prepare is optional. When it is given it must finish before the route opens, and
                // an exception from either step goes to HandleException.
                if (prepare != null)
                {
                    await prepare();
                }

                await Shell.Current.GoToAsync(route);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        });
    }
}
