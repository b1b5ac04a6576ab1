/*
 * Backs three pages that drill into one payment file: the file's detail, one of its subsets, and
 * that subset's info. They share an IPaymentFileManager. The overview's chosen file sits in
 * SelectedPaymentFile, and the detail page stores the chosen subset in SelectedPaymentFileSubset
 * before it navigates. The subset pages read both selections, so they show data only after those
 * are made. The detail page fetches the file by its hashed id when it appears and offers signing
 * it, or deleting it after a confirmation. The subset page fetches transactions only when the
 * subset allows consulting them.
 */
using CommunityToolkit.Mvvm.Input;
using DrameLix.Util;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Payment;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using MobileApp.Shared.Utils;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;

namespace MobileApp.Shared.ViewModels.Payment.Details;

/// <summary>
/// One payment file: its checks, its subsets, signing it and deleting it.
/// </summary>
public class PaymentFilesDetailViewModel : BaseViewModel
{
    private readonly IPaymentService _paymentService;
    private readonly IPaymentFileSigner _paymentFileSigner;
    private PaymentFileDetailModel _paymentFile;
    private IEnumerable<PaymentFileSubsetModelListItem> _paymentFileSubsets;
    private bool _isDeleting;

    public PaymentFilesDetailViewModel(IPaymentFileManager paymentFileManager, IPaymentService paymentService, IPaymentFileSigner paymentFileSigner)
    {
        PaymentFileManager = paymentFileManager;
        _paymentService = paymentService;
        _paymentFileSigner = paymentFileSigner;
        SignCommand = new AsyncRelayCommand(Sign);
        DeleteCommand = new RelayCommand<string>(Delete);
        GoToPaymentFileDetailInfoCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("PaymentFilesInfoPage")));
        // A null subset does nothing; otherwise the subset is stored in the manager first, because
        // the subset page reads it from there when it appears.
        GoToPaymentFileSubsetDetailCommand = new AsyncRelayCommand<PaymentFileSubsetModelListItem>(subset => subset == null ? Task.CompletedTask : ExecuteBlockingAsync(async () =>
        {
            PaymentFileManager.SelectedPaymentFileSubset = subset;
            await Shell.Current.GoToAsync("PaymentFilesSubsetDetailPage");
        }));
    }

    public IPaymentFileManager PaymentFileManager { get; }

    public PaymentFileDetailModel PaymentFile
    {
        get => _paymentFile;
        private set
        {
            SetProperty(ref _paymentFile, value);
            // StatusDescription is derived from PaymentFile, so its change is raised together with
            // it.
            OnPropertyChanged(nameof(StatusDescription));
        }
    }

    public IEnumerable<PaymentFileSubsetModelListItem> PaymentFileSubsets
    {
        get => _paymentFileSubsets;
        private set => SetProperty(ref _paymentFileSubsets, value);
    }

    public bool IsDeleting
    {
        get => _isDeleting;
        private set => SetProperty(ref _isDeleting, value);
    }

    /// <summary>
    /// What the file's checks found: errors before warnings; nothing when they found nothing.
    /// </summary>
    public string StatusDescription => PaymentFile?.Validations switch
    {
        { } validations when validations.Any(validation => validation.Type == PaymentFileValidationType.Error) => AppResources.paymentfiles_paymentfile_error,
        { Count: > 0 } => AppResources.paymentfiles_paymentfile_warning,
        _ => null
    };

    /// <summary>
    /// "Sign 3 transfers", "Sign 1 direct debit".
    /// </summary>
    public string SignTransfersButtonText
    {
        get
        {
            var file = PaymentFileManager.SelectedPaymentFile?.Item;
            // Null while no file is selected; otherwise the text comes from the file's type and
            // its transaction count.
            return file == null ? null : PaymentFileModelListItem.TransactionCount(file.Type, file.CountTransactions);
        }
    }

    public IAsyncRelayCommand SignCommand { get; }
    public IRelayCommand<string> DeleteCommand { get; }
    public IAsyncRelayCommand GoToPaymentFileDetailInfoCommand { get; }
    public IAsyncRelayCommand<PaymentFileSubsetModelListItem> GoToPaymentFileSubsetDetailCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        var file = PaymentFileManager.SelectedPaymentFile?.Item;
        // Raised before the null check, so the button text follows the current selection even when
        // none is made.
        OnPropertyChanged(nameof(SignTransfersButtonText));
        if (file == null)
        {
            return;
        }

        // The selected file becomes the only file for action before the fetch, so this holds even
        // when the fetch fails.
        PaymentFileManager.PaymentFilesForAction = [file];
        try
        {
            var result = await _paymentService.GetPaymentFileDetail(file.HashedId);
            // An error result is shown and leaves the previous PaymentFile and subsets in place.
            if (result.HasError)
            {
                MessageHandler.Show(result);
                return;
            }

            PaymentFile = result.Response.PaymentFileDetail;
            // Each subset item keeps the list item of its file so the subset pages can reach it; a
            // detail without subsets gives an empty list.
            PaymentFileSubsets = (PaymentFile?.Subsets ?? []).Select(subset => new PaymentFileSubsetModelListItem(subset) { PaymentFile = file }).ToList();
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    }

    private Task Sign()
    {
        var file = PaymentFileManager.SelectedPaymentFile?.Item;
        // Without a selected file, signing does nothing.
        if (file == null)
        {
            return Task.CompletedTask;
        }

        return ExecuteBlockingAsync(() =>
        {
            // Prepare with a one-file list must come before StartSigning.
            _paymentFileSigner.Prepare([file]);
            return _paymentFileSigner.StartSigning();
        });
    }

    /// <summary>
    /// Asks first; deleted, the lists are fetched again and the page closes.
    /// </summary>
    private void Delete(string hashedId)
    {
        // Without an id argument, the selected file's id is used.
        hashedId ??= PaymentFileManager.SelectedPaymentFile?.Item.HashedId;
        // IsDeleting turns away a second request while a delete is running, such as a double tap.
        if (hashedId == null || IsDeleting)
        {
            return;
        }

        RequestBottomSheetConfirmation(AppResources.paymentfiles_delete_title, AppResources.paymentfiles_delete_info, async () =>
        {
            IsDeleting = true;
            try
            {
                var result = await _paymentService.DeletePaymentFiles([hashedId]);
                if (result.HasError)
                {
                    MessageHandler.Show(result);
                    return;
                }

                // The manager's lists are fetched again before the page closes, so the page
                // underneath no longer holds the deleted file.
                await PaymentFileManager.Init();
                await Shell.Current.GoToAsync("..");
                await DisplayUtils.ShowPopup(AppResources.paymentfiles_delete_title, AppResources.paymentfiles_deleted);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
            finally
            {
                // Reset in finally, so an error result or an exception also allows deleting again.
                IsDeleting = false;
            }
        }, confirmText: AppResources.paymentfiles_delete_confirm);
    }
}

/// <summary>
/// The transactions of one subset of a payment file, with their total.
/// </summary>
public class PaymentFilesSubsetDetailViewModel : BaseViewModel
{
    private readonly IPaymentService _paymentService;
    /// <summary>
    /// Stays false after an error result or an exception; becomes true only when loading completes.
    /// </summary>
    private bool _initialized;
    private PaymentFileSubsetDetailModel _paymentFileSubset;

    public PaymentFilesSubsetDetailViewModel(IPaymentFileManager paymentFileManager, IPaymentService paymentService)
    {
        PaymentFileManager = paymentFileManager;
        _paymentService = paymentService;
        GoToPaymentFileSubsetDetailInfoCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("PaymentFilesSubsetDetailInfoPage")));
    }

    public IPaymentFileManager PaymentFileManager { get; }

    public bool Initialized
    {
        get => _initialized;
        private set => SetProperty(ref _initialized, value);
    }

    public PaymentFileSubsetDetailModel PaymentFileSubset
    {
        get => _paymentFileSubset;
        private set
        {
            SetProperty(ref _paymentFileSubset, value);
            OnPropertyChanged(nameof(PaymentFileSubsetTransactions));
            // Both derived views depend on PaymentFileSubset and are raised with it.
            OnPropertyChanged(nameof(TransactionsTotal));
        }
    }

    /// <summary>
    /// One line per transaction: beneficiary, account and amount.
    /// </summary>
    public IEnumerable<string> PaymentFileSubsetTransactions => PaymentFileSubset?.Transactions?
        .Select(transaction => $"{transaction.CreditName}, {MobileApp.Shared.ViewModels.Transfer.TransferTexts.Iban(transaction.CreditBankAccountNumber)}: {UtilFormatting.FormatAmount(transaction.Amount, transaction.Currency)}");

    /// <summary>
    /// Each transaction becomes a currency and amount pair, with a missing currency counted as EUR.
    /// The totals that CurrencyTotals makes from these pairs are joined with " + ". Null while
    /// there are no transactions.
    /// </summary>
    public string TransactionsTotal => PaymentFileSubset?.Transactions == null ? null
        : string.Join(" + ", DescriptionUtils.CurrencyTotals(PaymentFileSubset.Transactions.Select(transaction => new KeyValuePair<string, decimal>(transaction.Currency ?? "EUR", transaction.Amount))));

    /// <summary>
    /// The day the subset is executed (collective processing books it on that day).
    /// </summary>
    public string MemoDate => PaymentFileManager.SelectedPaymentFileSubset is { } subset
        ? $"{AppResources.paymentfiles_detail_info_memodate} {UtilFormatting.FormatDate(subset.ExecutionDate, UtilFormatting.DateTimeFormat.DdMMyyyy)}"
        : null;

    public IAsyncRelayCommand GoToPaymentFileSubsetDetailInfoCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        // Everything is cleared first, so a previous subset's data is never shown while the new
        // one loads.
        Initialized = false;
        OnPropertyChanged(nameof(MemoDate));
        PaymentFileSubset = null;
        var file = PaymentFileManager.SelectedPaymentFile?.Item;
        var subset = PaymentFileManager.SelectedPaymentFileSubset?.Item;
        if (file == null || subset == null)
        {
            return;
        }

        try
        {
            // A subset that does not allow consulting its transactions skips the fetch and still
            // counts as initialized, with no transactions.
            if (subset.CanConsultTransactions)
            {
                var result = await _paymentService.GetPaymentFileSubsetDetail(file.HashedId, subset.HashedId);
                if (result.HasError)
                {
                    // An error result leaves Initialized false.
                    MessageHandler.Show(result);
                    return;
                }

                PaymentFileSubset = result.Response.PaymentFileSubsetDetail;
            }

            Initialized = true;
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    }
}

/// <summary>
/// What the bank knows of a subset and its file (type, reference, totals, priority, purpose, costs).
/// </summary>
public class PaymentFilesSubsetDetailInfoViewModel(IPaymentFileManager paymentFileManager) : BaseViewModel
{
    /// <summary>
    /// The info page reads everything from the manager's selections, so there is nothing to load.
    /// </summary>
    public IPaymentFileManager PaymentFileManager { get; } = paymentFileManager;
}
