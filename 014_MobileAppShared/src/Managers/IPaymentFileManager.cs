/*
 * Holds payment file state: the raw PaymentFiles list, the selected file and subset, and six
 * observable lists named for files fully to sign, partly to sign, to execute, in progress, waiting
 * for signature and in error. Total and accessibility strings go with those lists. Init and
 * MapPaymentFiles both take optional hashed ids, and ExecutePaymentFile returns an
 * IControllerResult.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Payment;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses;

namespace MobileApp.Shared.Managers;

public interface IPaymentFileManager
    : IManager
{
    bool Initialized { get; set; }
    List<PaymentFileModel> PaymentFiles { get; set; }
    PaymentFileModelListItem SelectedPaymentFile { get; set; }
    PaymentFileSubsetModelListItem SelectedPaymentFileSubset { get; set; }
    ObservableCollection<PaymentFileModelListItem> PaymentFilesFullyToSign { get; set; }
    ObservableCollection<PaymentFileModelListItem> PaymentFilesPartlyToSign { get; set; }
    ObservableCollection<PaymentFileModelListItem> PaymentFilesToExecute { get; set; }
    ObservableCollection<PaymentFileModelListItem> PaymentFilesInProgress { get; set; }
    ObservableCollection<PaymentFileModelListItem> PaymentFilesWaitingForSignature { get; set; }
    ObservableCollection<PaymentFileModelListItem> PaymentFilesErrors { get; set; }
    string AccessibilityPaymentFilesWaitingForSignatureDescription { get; set; }
    string AccessibilityPaymentFilesDescription { get; set; }
    string PaymentFilesFullyToSignTotalOutgoing { get; set; }
    string PaymentFilesFullyToSignTotal { get; set; }
    string AccessibilityPaymentFilesFullyToSignDescription { get; set; }
    string PaymentFilesPartlyToSignTotal { get; set; }
    string AccessibilityPaymentFilesPartlyToSignDescription { get; set; }
    string PaymentFilesToExecuteTotal { get; set; }
    string PaymentFilesWaitingForSignatureTotal { get; set; }
    string AccessibilityPaymentFilesToExecuteDescription { get; set; }
    int PaymentFilesCount { get; set; }
    string PaymentFilesDescription { get; set; }
    string Created { get; set; }
    string Status { get; set; }
    string SignTransfersTotal { get; set; }
    List<PaymentFileModel> PaymentFilesForAction { get; set; }
    /// <summary>
    /// Both responses are get-only through this interface, so callers cannot replace them.
    /// </summary>
    SignPaymentFilesSignStartResponse SignPaymentFilesSignStartResponse { get; }
    ExecutePaymentFilesResponse ExecutePaymentFilesResponse { get; }

    Task Init(IEnumerable<string> selectedHashedIds = null);
    /// <summary>
    /// Maps any sequence of models to a List of list items. Callers may omit selectedHashedIds,
    /// which passes null.
    /// </summary>
    List<PaymentFileModelListItem> MapPaymentFiles(IEnumerable<PaymentFileModel> paymentFiles, IEnumerable<string> selectedHashedIds = null);
    /// <summary>
    /// The overload is chosen by the argument's static type: a List&lt;PaymentFileModel&gt; binds
    /// here and a List&lt;PaymentFileSubsetModel&gt; binds to the next overload. A bare null
    /// literal matches both and does not compile.
    /// </summary>
    IEnumerable<string> GetCurrencyTotals(IEnumerable<PaymentFileModel> paymentFiles);
    IEnumerable<string> GetCurrencyTotals(IEnumerable<PaymentFileSubsetModel> paymentFileSubsets);
    Task<IControllerResult> ExecutePaymentFile(List<PaymentFileModel> paymentFiles);
}
