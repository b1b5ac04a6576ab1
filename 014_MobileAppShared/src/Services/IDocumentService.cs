/*
 * Declares document signing and browsing. It counts and lists documents to sign, reads history and
 * details, downloads attachments by hashed ids, searches and cancels documents. Signing is
 * two-step: SignDocumentSignStart takes a document and an installation file, and its response goes
 * to SignDocumentSignFinish.
 */
using QuaroNo.Interfaces;
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.Documents.Models;
using ZalriFen.Frontend.Shared.Modules.Documents.Responses;

namespace MobileApp.Shared.Services;

public interface IDocumentService
{
    Task<int> CountDocumentsToSign();

    Task<ControllerResult<GetDocumentsToSignResponse>> GetDocumentsToSign();

    Task<ControllerResult<GetDocumentsHistoryResponse>> GetDocumentsHistory();

    Task<ControllerResult<GetDocumentDetailResponse>> GetDocumentDetails(string hashedId);

    Task<ControllerResult<GetDocumentAttachmentFileResponse>> GetDocumentAttachmentData(string hashedId,
        string hashedAttachmentId);

    Task<ControllerResult<SignDocumentSignStartResponse>> SignDocumentSignStart(
        DocumentInfoModel document,
        string installationFileName, byte[] installationFileByteArray);

    /// <summary>
    /// The parameter order here is authentication method before PIN, the reverse of the other
    /// SignFinish methods, so positional arguments must follow it.
    /// </summary>
    Task<ControllerResult<SignDocumentSignFinishResponse>> SignDocumentSignFinish(
        SignDocumentSignStartResponse signStartResponse,
        ZalriFen.Frontend.Shared.Modules.Authentication.Enums.AuthenticationMethod authenticationMethod,
        string pin);

    /// <summary>
    /// Search results come back as IListItem entries rather than document models.
    /// </summary>
    Task<List<IListItem>> SearchDocuments(string filter);

    Task<ControllerResult<CancelDocumentResponse>> CancelDocument(string documentHashedId);
}
