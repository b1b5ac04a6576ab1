/*
 * Declares asynchronous document calls: listing documents to sign and the document history,
 * fetching detail and attachment files, cancelling, and signing through a SignStart and SignFinish
 * pair. Each takes one request object and returns a Task of its matching response type.
 */
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Documents.Requests;
using ZalriFen.Frontend.Shared.Modules.Documents.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Documents.Interfaces
{
    public interface IDocumentsController : IController
    {
        Task<GetDocumentsToSignResponse> GetDocumentsToSign(GetDocumentsToSignRequest request);
        Task<GetDocumentsHistoryResponse> GetDocumentsHistory(GetDocumentsHistoryRequest request);
        Task<GetDocumentDetailResponse> GetDocumentDetail(GetDocumentDetailRequest request);
        Task<GetDocumentAttachmentFileResponse> GetDocumentAttachmentFile(GetDocumentAttachmentFileRequest request);
        Task<CancelDocumentResponse> CancelDocument(CancelDocumentRequest request);
        Task<SignDocumentSignStartResponse> SignDocumentSignStart(SignDocumentSignStartRequest request);
        Task<SignDocumentSignFinishResponse> SignDocumentSignFinish(SignDocumentSignFinishRequest request);
    }
}
