/*
 * Implements the document operations of the shared controller interface on the client side by
 * handing each request to the base class's PostAsync, along with a lambda that selects the
 * matching interface member. None of the methods awaits or inspects anything. Each returns
 * PostAsync's task unchanged, so callers get the typed response, or any failure, straight from it.
 * The seven methods are independent and share only the web API client given to the constructor.
 */
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.Documents.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Documents.Requests;
using ZalriFen.Frontend.Shared.Modules.Documents.Responses;

namespace MobileApp.Shared.Controllers;

internal class DocumentsController : ClientControllerBase<IDocumentsController>, IDocumentsController
{
    /// <summary>
    /// The client is handed to the base class; this type keeps no state of its own.
    /// </summary>
    public DocumentsController(IWebApiClient webApiClient) : base(webApiClient)
    {
    }

    public  Task<GetDocumentsToSignResponse> GetDocumentsToSign(GetDocumentsToSignRequest request)
    {
                return PostAsync<GetDocumentsToSignRequest, GetDocumentsToSignResponse>(x => x.GetDocumentsToSign, request);
    }

    public  Task<GetDocumentsHistoryResponse> GetDocumentsHistory(GetDocumentsHistoryRequest request)
    {
                return PostAsync<GetDocumentsHistoryRequest, GetDocumentsHistoryResponse>(x => x.GetDocumentsHistory, request);
    }

    public  Task<GetDocumentDetailResponse> GetDocumentDetail(GetDocumentDetailRequest request)
    {
                return PostAsync<GetDocumentDetailRequest, GetDocumentDetailResponse>(x => x.GetDocumentDetail, request);
    }

    public  Task<GetDocumentAttachmentFileResponse> GetDocumentAttachmentFile(GetDocumentAttachmentFileRequest request)
    {
                return PostAsync<GetDocumentAttachmentFileRequest, GetDocumentAttachmentFileResponse>(x => x.GetDocumentAttachmentFile, request);
    }

    public  Task<CancelDocumentResponse> CancelDocument(CancelDocumentRequest request)
    {
                return PostAsync<CancelDocumentRequest, CancelDocumentResponse>(x => x.CancelDocument, request);
    }

    /// <summary>
    /// Start and finish are separate calls here with no shared state between them, so any order
    /// between them is left to the caller.
    /// </summary>
    public  Task<SignDocumentSignStartResponse> SignDocumentSignStart(SignDocumentSignStartRequest request)
    {
                return PostAsync<SignDocumentSignStartRequest, SignDocumentSignStartResponse>(x => x.SignDocumentSignStart, request);
    }

    public  Task<SignDocumentSignFinishResponse> SignDocumentSignFinish(SignDocumentSignFinishRequest request)
    {
                return PostAsync<SignDocumentSignFinishRequest, SignDocumentSignFinishResponse>(x => x.SignDocumentSignFinish, request);
    }
}
