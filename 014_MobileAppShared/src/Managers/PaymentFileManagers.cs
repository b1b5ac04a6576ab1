/*
 * Sorts the user's payment files into lists by what each file waits for, with per-currency totals,
 * counts and accessibility texts, and searches files by filter. PaymentFileManager.Init fetches
 * everything in one call and rebuilds every list and text from that answer; ExecutePaymentFile
 * runs Init again after a success. Totals come from each file's amounts per currency, which are
 * flattened, handed to DescriptionUtils.CurrencyTotals and then joined. PaymentFileSearchManager
 * runs its filtered query through the same service and builds its rows with
 * PaymentFileManager.MapPaymentFiles, so both show files the same way.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Payment;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using DrameLix.Util;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses;

namespace MobileApp.Shared.Managers;

/// <summary>
/// Payment files by what they wait for: the user's signature (none yet, or after others),
/// others' signatures, execution; with those in progress and in error, and per-currency totals.
/// </summary>
public partial class PaymentFileManager(IPaymentService paymentService) : ObservableObject, IPaymentFileManager
{
    [ObservableProperty]
    public partial bool Initialized { get; set; }

    [ObservableProperty]
    public partial List<PaymentFileModel> PaymentFiles { get; set; } = [];

    [ObservableProperty]
    public partial PaymentFileModelListItem SelectedPaymentFile { get; set; }

    [ObservableProperty]
    public partial PaymentFileSubsetModelListItem SelectedPaymentFileSubset { get; set; }

    [ObservableProperty]
    public partial ObservableCollection<PaymentFileModelListItem> PaymentFilesFullyToSign { get; set; } = [];

    [ObservableProperty]
    public partial ObservableCollection<PaymentFileModelListItem> PaymentFilesPartlyToSign { get; set; } = [];

    [ObservableProperty]
    public partial ObservableCollection<PaymentFileModelListItem> PaymentFilesToExecute { get; set; } = [];

    [ObservableProperty]
    public partial ObservableCollection<PaymentFileModelListItem> PaymentFilesInProgress { get; set; } = [];

    [ObservableProperty]
    public partial ObservableCollection<PaymentFileModelListItem> PaymentFilesWaitingForSignature { get; set; } = [];

    [ObservableProperty]
    public partial ObservableCollection<PaymentFileModelListItem> PaymentFilesErrors { get; set; } = [];

    [ObservableProperty]
    public partial string AccessibilityPaymentFilesWaitingForSignatureDescription { get; set; }

    [ObservableProperty]
    public partial string AccessibilityPaymentFilesDescription { get; set; }

    [ObservableProperty]
    public partial string PaymentFilesFullyToSignTotalOutgoing { get; set; }

    [ObservableProperty]
    public partial string PaymentFilesFullyToSignTotal { get; set; }

    [ObservableProperty]
    public partial string AccessibilityPaymentFilesFullyToSignDescription { get; set; }

    [ObservableProperty]
    public partial string PaymentFilesPartlyToSignTotal { get; set; }

    [ObservableProperty]
    public partial string AccessibilityPaymentFilesPartlyToSignDescription { get; set; }

    [ObservableProperty]
    public partial string PaymentFilesToExecuteTotal { get; set; }

    [ObservableProperty]
    public partial string PaymentFilesWaitingForSignatureTotal { get; set; }

    [ObservableProperty]
    public partial string AccessibilityPaymentFilesToExecuteDescription { get; set; }

    [ObservableProperty]
    public partial int PaymentFilesCount { get; set; }

    [ObservableProperty]
    public partial string PaymentFilesDescription { get; set; }

    [ObservableProperty]
    public partial string Created { get; set; }

    [ObservableProperty]
    public partial string Status { get; set; }

    [ObservableProperty]
    public partial string SignTransfersTotal { get; set; }

    [ObservableProperty]
    public partial List<PaymentFileModel> PaymentFilesForAction { get; set; } = [];

    [ObservableProperty]
    public partial SignPaymentFilesSignStartResponse SignPaymentFilesSignStartResponse { get; private set; }

    [ObservableProperty]
    public partial ExecutePaymentFilesResponse ExecutePaymentFilesResponse { get; private set; }

    /// <summary>
    /// selectedHashedIds marks which rows start checked; it is read once into a list and reused for
    /// every group.
    /// </summary>
    public async Task Init(IEnumerable<string> selectedHashedIds = null)
    {
        var result = await paymentService.GetPaymentFiles();
        if (result.HasError)
        {
            // On error the message is shown, and all lists, totals and Initialized keep their
            // previous values.
            await result.ShowControllerResultMessage();
            return;
        }

        var response = result.Response;
        var selected = selectedHashedIds?.ToList();
        var toSign = response.PaymentFilesToBeSignedByUser ?? [];
        // The files the user must sign are split by status. SignedInsufficient files already carry
        // signatures but need more; the rest need the user's full signature.
        var fullyToSign = toSign.Where(file => file.Status != PaymentFileStatus.SignedInsufficient).ToList();
        var partlyToSign = toSign.Where(file => file.Status == PaymentFileStatus.SignedInsufficient).ToList();
        var waiting = response.PaymentFilesToBeSignedByOthers ?? [];
        var toExecute = response.PaymentFilesToExecute ?? [];

        PaymentFiles = response.PaymentFiles ?? [];
        PaymentFilesFullyToSign = new(MapPaymentFiles(fullyToSign, selected));
        PaymentFilesPartlyToSign = new(MapPaymentFiles(partlyToSign, selected));
        PaymentFilesWaitingForSignature = new(MapPaymentFiles(waiting, selected));
        PaymentFilesToExecute = new(MapPaymentFiles(toExecute, selected));
        PaymentFilesInProgress = new(MapPaymentFiles(response.PaymentFilesInProgress ?? [], selected));
        PaymentFilesErrors = new(MapPaymentFiles(response.PaymentFilesInError ?? [], selected));

        PaymentFilesFullyToSignTotal = Total(fullyToSign);
        // The outgoing total counts only the files of type Transfers among those fully to sign.
        PaymentFilesFullyToSignTotalOutgoing = Total(fullyToSign.Where(file => file.Type == PaymentFileType.Transfers));
        PaymentFilesPartlyToSignTotal = Total(partlyToSign);
        PaymentFilesWaitingForSignatureTotal = Total(waiting);
        PaymentFilesToExecuteTotal = Total(toExecute);

        // The tab count adds the files to sign and the files to execute; files waiting for others,
        // in progress or in error are left out. For example, 3 to sign and 1 to execute give 4.
        PaymentFilesCount = toSign.Count + toExecute.Count;
        PaymentFilesDescription = DescriptionUtils.CountDescription(PaymentFilesCount, AppResources.paymentfiles_list_count_single, AppResources.paymentfiles_list_count);

        // Each text joins the group title, its file count and its total with commas.
        AccessibilityPaymentFilesFullyToSignDescription = $"{AppResources.paymentfiles_paymentfiles_to_sign_title}, {fullyToSign.Count}, {PaymentFilesFullyToSignTotal}";
        AccessibilityPaymentFilesPartlyToSignDescription = $"{AppResources.paymentfiles_paymentfiles_to_partly_sign_title}, {partlyToSign.Count}, {PaymentFilesPartlyToSignTotal}";
        AccessibilityPaymentFilesWaitingForSignatureDescription = $"{AppResources.paymentfiles_paymentfiles_waiting_for_signature_title}, {waiting.Count}, {PaymentFilesWaitingForSignatureTotal}";
        AccessibilityPaymentFilesToExecuteDescription = $"{AppResources.paymentfiles_paymentfiles_to_execute_title}, {toExecute.Count}, {PaymentFilesToExecuteTotal}";
        AccessibilityPaymentFilesDescription = $"{AppResources.paymentfiles_overview_page_title}, {PaymentFilesDescription}";

        // Set only after every list and text is in place.
        Initialized = true;
    }

    public List<PaymentFileModelListItem> MapPaymentFiles(IEnumerable<PaymentFileModel> paymentFiles, IEnumerable<string> selectedHashedIds = null)
    {
        // A hash set gives constant-time lookups; no selection gives an empty set, so every row
        // starts unchecked.
        var selected = selectedHashedIds?.ToHashSet() ?? [];
        // A null file list maps to an empty list; each row is titled by the file's name and
        // described by the file's description.
        return (paymentFiles ?? []).Select(file => new PaymentFileModelListItem(file, selected.Contains(file.HashedId)) { Title = file.Name, Description = file.Description }).ToList();
    }

    public IEnumerable<string> GetCurrencyTotals(IEnumerable<PaymentFileModel> paymentFiles)
    {
        // Each file contributes its amounts per currency, or its plain sum in euro when it has no
        // split, before the totals are combined.
        return DescriptionUtils.CurrencyTotals((paymentFiles ?? []).SelectMany(file => Amounts(file.SumTransactionsByCurrency, file.SumTransactions)));
    }

    public IEnumerable<string> GetCurrencyTotals(IEnumerable<PaymentFileSubsetModel> paymentFileSubsets)
    {
        // Subsets are totalled the same way as whole files.
        return DescriptionUtils.CurrencyTotals((paymentFileSubsets ?? []).SelectMany(subset => Amounts(subset.SumTransactionsByCurrency, subset.SumTransactions)));
    }

    /// <summary>
    /// Executes the files; after success the lists are fetched again.
    /// </summary>
    public async Task<IControllerResult> ExecutePaymentFile(List<PaymentFileModel> paymentFiles)
    {
        var result = await paymentService.ExecutePaymentFiles(paymentFiles);
        // The response is kept even when the call failed.
        ExecutePaymentFilesResponse = result.Response;
        if (!result.HasError)
        {
            // Init runs without ids, so after the refresh no row starts selected.
            await Init();
        }

        // The result is returned so the caller can report it.
        return result;
    }

    partial void OnSelectedPaymentFileChanged(PaymentFileModelListItem value)
    {
        var file = value?.Item;
        // Shows the creator and the creation date in day-month-year form; clearing the selection
        // clears both texts.
        Created = file == null ? null : $"{file.UsernameCreation}, {UtilFormatting.FormatDate(file.DateCreation, UtilFormatting.DateTimeFormat.DdMMyyyy)}";
        // The resource key is the prefix plus the lower-case status name;
        // ResourceManager.GetString returns null for a status that has no key.
        Status = file == null ? null : AppResources.ResourceManager.GetString("paymentfiles_paymentfiles_status_" + file.Status.ToString().ToLowerInvariant(), AppResources.Culture);
    }

    partial void OnPaymentFilesForActionChanged(List<PaymentFileModel> value)
    {
        // Recomputed only when the list is replaced, since List raises no change events of its
        // own.
        SignTransfersTotal = Total(value ?? []);
    }

    private string Total(IEnumerable<PaymentFileModel> paymentFiles)
    {
        // The currency totals are joined with " + " between them, so a euro total and a dollar
        // total become one string.
        return string.Join(" + ", GetCurrencyTotals(paymentFiles));
    }

    /// <summary>
    /// A file's amount per currency; without that split, its sum in euro.
    /// </summary>
    private static IEnumerable<KeyValuePair<string, decimal>> Amounts(Dictionary<string, decimal> byCurrency, decimal sum)
    {
        // A null or empty split falls back to a single euro entry carrying the file's sum; for
        // example, no split and a sum of 250 give one EUR entry of 250.
        return byCurrency is { Count: > 0 } ? byCurrency : [new KeyValuePair<string, decimal>("EUR", sum)];
    }

    public void Reset()
    {
        Initialized = false;
        PaymentFiles = [];
        SelectedPaymentFile = null;
        SelectedPaymentFileSubset = null;
        PaymentFilesFullyToSign = [];
        PaymentFilesPartlyToSign = [];
        PaymentFilesToExecute = [];
        PaymentFilesInProgress = [];
        PaymentFilesWaitingForSignature = [];
        PaymentFilesErrors = [];
        PaymentFilesForAction = [];
        PaymentFilesCount = 0;
        ExecutePaymentFilesResponse = null;
    }
}

/// <summary>
/// Searching payment files by name, creation period and status.
/// </summary>
public partial class PaymentFileSearchManager(IPaymentService paymentService, IPaymentFileManager paymentFileManager) : ObservableObject, IPaymentFileSearchManager
{
    [ObservableProperty]
    public partial PaymentFilesFilterModel PaymentFilesFilterModel { get; set; } = new();

    [ObservableProperty]
    public partial ObservableCollection<IListItem> TimelineItems { get; set; } = [];

    [ObservableProperty]
    public partial string PeriodText { get; set; }

    [ObservableProperty]
    public partial string AdvancedText { get; set; }

    [ObservableProperty]
    public partial int PaymentFilesCount { get; set; }

    [ObservableProperty]
    public partial string SearchResultsText { get; set; }

    [ObservableProperty]
    public partial string AccessibilitySearchResultsText { get; set; }

    [ObservableProperty]
    public partial bool IsSearching { get; set; }

    public async Task Search()
    {
        IsSearching = true;
        try
        {
            // A null filter is replaced by a fresh default filter.
            var filter = PaymentFilesFilterModel ?? new PaymentFilesFilterModel();
            // With neither a from date nor a to date, the period reads as from the start.
            PeriodText = filter.DateFrom == null && filter.DateTo == null ? AppResources.search_period_from_start : AppResources.search_period_other;
            // The chosen statuses are listed by their localized names, separated by commas; no
            // statuses means all.
            AdvancedText = filter.StatusList is { Count: > 0 }
                ? string.Join(", ", filter.StatusList.Select(status => AppResources.ResourceManager.GetString("paymentfiles_paymentfiles_status_" + status.ToString().ToLowerInvariant(), AppResources.Culture)))
                : AppResources.paymentfiles_search_advanced_all;

            var result = await paymentService.GetPaymentFiles(filter);
            // A failed search still updates the results, as empty with a count of 0, and then
            // shows the message.
            var files = result.HasError ? [] : result.Response.PaymentFiles ?? [];

            // Rows are built with nothing pre-selected.
            TimelineItems = new ObservableCollection<IListItem>(paymentFileManager.MapPaymentFiles(files));
            PaymentFilesCount = files.Count;
            // The count fills the placeholder in the result text.
            SearchResultsText = string.Format(AppResources.search_result_paymentfiles, PaymentFilesCount);
            AccessibilitySearchResultsText = SearchResultsText;

            if (result.HasError)
            {
                await result.ShowControllerResultMessage();
            }
        }
        finally
        {
            // In finally, so the flag drops even if the search throws.
            IsSearching = false;
        }
    }

    public void Reset()
    {
        PaymentFilesFilterModel = new PaymentFilesFilterModel();
        TimelineItems = [];
        PeriodText = null;
        AdvancedText = null;
        PaymentFilesCount = 0;
        SearchResultsText = null;
        AccessibilitySearchResultsText = null;
        IsSearching = false;
    }
}
