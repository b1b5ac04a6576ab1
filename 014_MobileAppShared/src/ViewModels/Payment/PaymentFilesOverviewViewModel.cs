/*
 * Backs the payment files overview. When the page appears, it has the shared IPaymentFileManager
 * load its lists and then shows the files fully to sign. Commands do one of three things: replace
 * the shown files with another group and its title, execute a group through the manager after a
 * confirmation, or store a chosen file in SelectedPaymentFile and open the detail page, which
 * reads it from there.
 */
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Payment;
using MobileApp.Shared.Utils;

namespace MobileApp.Shared.ViewModels.Payment;

/// <summary>
/// The payment files of a professional: the files to sign listed, the other groups summed
/// up; a group's summary lists its files, the files to execute are executed after a confirmation,
/// and a file opens its detail.
/// </summary>
public class PaymentFilesOverviewViewModel : BaseViewModel
{
    private IEnumerable<PaymentFileModelListItem> _shownPaymentFiles;
    private string _shownPaymentFilesTitle;

    public PaymentFilesOverviewViewModel(IPaymentFileManager paymentFileManager)
    {
        PaymentFileManager = paymentFileManager;
        // The group arrives as the command parameter; Show turns it into a list, and the title
        // names the group.
        GoToPaymentFilesPartlyToSignCommand = new RelayCommand<IEnumerable<PaymentFileModelListItem>>(files => Show(files, AppResources.paymentfiles_paymentfiles_to_partly_sign_title));
        GoToPaymentFilesWaitingForSignatureCommand = new RelayCommand<IEnumerable<PaymentFileModelListItem>>(files => Show(files, AppResources.paymentfiles_paymentfiles_waiting_for_signature_title));
        GoToPaymentFilesToExecuteCommand = new RelayCommand<IEnumerable<PaymentFileModelListItem>>(ConfirmExecution);
        GoToPaymentFileDetailCommand = new AsyncRelayCommand<PaymentFileModelListItem>(file => file == null ? Task.CompletedTask : ExecuteBlockingAsync(async () =>
        {
            PaymentFileManager.SelectedPaymentFile = file;
            await Shell.Current.GoToAsync("PaymentFilesDetailPage");
        }));
    }

    public IPaymentFileManager PaymentFileManager { get; }

    /// <summary>
    /// Read from the manager; this view model raises the change itself after each load and each
    /// execution.
    /// </summary>
    public bool Initialized => PaymentFileManager.Initialized;

    /// <summary>
    /// The files listed: those to sign, or the group last chosen.
    /// </summary>
    public IEnumerable<PaymentFileModelListItem> ShownPaymentFiles
    {
        get => _shownPaymentFiles;
        private set => SetProperty(ref _shownPaymentFiles, value);
    }

    public string ShownPaymentFilesTitle
    {
        get => _shownPaymentFilesTitle;
        private set => SetProperty(ref _shownPaymentFilesTitle, value);
    }

    public IRelayCommand<IEnumerable<PaymentFileModelListItem>> GoToPaymentFilesPartlyToSignCommand { get; }
    public IRelayCommand<IEnumerable<PaymentFileModelListItem>> GoToPaymentFilesWaitingForSignatureCommand { get; }
    public IRelayCommand<IEnumerable<PaymentFileModelListItem>> GoToPaymentFilesToExecuteCommand { get; }
    public IAsyncRelayCommand<PaymentFileModelListItem> GoToPaymentFileDetailCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        try
        {
            await PaymentFileManager.Init();
        }
        catch (Exception exception)
        {
            // A failed Init is handled, and the files to sign are still shown from whatever the
            // manager holds.
            HandleException(exception);
        }

        OnPropertyChanged(nameof(Initialized));
        Show(PaymentFileManager.PaymentFilesFullyToSign, AppResources.paymentfiles_paymentfiles_to_sign_title);
    }

    private void Show(IEnumerable<PaymentFileModelListItem> files, string title)
    {
        // A null group shows an empty list.
        ShownPaymentFiles = files?.ToList() ?? [];
        ShownPaymentFilesTitle = title;
    }

    private void ConfirmExecution(IEnumerable<PaymentFileModelListItem> files)
    {
        // The list items are unwrapped to their models; an empty or null group asks for no
        // confirmation.
        var toExecute = files?.Select(file => file.Item).ToList() ?? [];
        if (toExecute.Count == 0)
        {
            return;
        }

        RequestBottomSheetConfirmation(AppResources.paymentfiles_execute_title, AppResources.paymentfiles_execute_info, async () => await ExecuteBlockingAsync(async () =>
        {
            var result = await PaymentFileManager.ExecutePaymentFile(toExecute);
            if (result.HasError)
            {
                await result.ShowControllerResultMessage();
                return;
            }

            // After executing, Initialized and the files to sign are read again from the manager.
            OnPropertyChanged(nameof(Initialized));
            Show(PaymentFileManager.PaymentFilesFullyToSign, AppResources.paymentfiles_paymentfiles_to_sign_title);
            // One file gets the singular text; otherwise the count fills the format, so 3 files
            // put 3 into the confirmed message.
            await DisplayUtils.ShowPopup(AppResources.paymentfiles_execute_title, toExecute.Count == 1 ? AppResources.paymentfiles_execute_confirmed_single : string.Format(AppResources.paymentfiles_execute_confirmed, toExecute.Count));
        }), confirmText: AppResources.paymentfiles_execute_confirm);
    }
}
