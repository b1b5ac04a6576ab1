/*
 * Wraps the documents controller: documents to sign, the signed history, details and attachment
 * files, cancelling, and a two-step signing. SignDocumentSignStart computes a challenge on the
 * device and swaps in the installation file the server returns. SignDocumentSignFinish then signs
 * the challenge from that start response. CountDocumentsToSign and SearchDocuments build on the
 * two list calls and treat a failed list as empty. Nothing is kept between calls.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using QuaroNo.Interfaces;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Documents.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Documents.Models;
using ZalriFen.Frontend.Shared.Modules.Documents.Requests;
using ZalriFen.Frontend.Shared.Modules.Documents.Responses;

namespace MobileApp.Shared.Services;

/// <summary>
/// Documents the bank asks the user to sign, the history of signed ones, their attachments,
/// cancelling one and signing one.
/// </summary>
public class DocumentService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IDocumentsController documentsController) : BaseService(platform, logHandler, installationProcessor, securityApi), IDocumentService
{
    public async Task<int> CountDocumentsToSign()
    {
        var result = await GetDocumentsToSign();
        // Documents whose CanUserSign is false are listed but not counted. An error or a null list
        // gives 0.
        return result.HasError ? 0 : (result.Response.Documents ?? []).Count(document => document.CanUserSign);
    }

    public async Task<ControllerResult<GetDocumentsToSignResponse>> GetDocumentsToSign()
    {
        var response = await documentsController.GetDocumentsToSign(new GetDocumentsToSignRequest());
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<GetDocumentsHistoryResponse>> GetDocumentsHistory()
    {
        var response = await documentsController.GetDocumentsHistory(new GetDocumentsHistoryRequest());
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<GetDocumentDetailResponse>> GetDocumentDetails(string hashedId)
    {
        var response = await documentsController.GetDocumentDetail(new GetDocumentDetailRequest { HashedId = hashedId });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<GetDocumentAttachmentFileResponse>> GetDocumentAttachmentData(string hashedId, string hashedAttachmentId)
    {
        // The document and the attachment are both named by hashed ids, unlike message
        // attachments, which use a numeric attachment id.
        var response = await documentsController.GetDocumentAttachmentFile(new GetDocumentAttachmentFileRequest { HashedIdDocument = hashedId, HashedIdAttachment = hashedAttachmentId });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<SignDocumentSignStartResponse>> SignDocumentSignStart(DocumentInfoModel document, string installationFileName, byte[] installationFileByteArray)
    {
        var response = await documentsController.SignDocumentSignStart(new SignDocumentSignStartRequest
        {
            HashedId = document.HashedId,
            ClientCalculatedChallenge = CalculateChallenge(SecurityApi, document.HashedId, document.Name, document.CreationDate),
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileByteArray),
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable()
        });

        // This runs before the result is built, regardless of the result code.
        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    /// <summary>
    /// Here the PIN is the last parameter, after the authentication method, the reverse of the
    /// direct debit finish call.
    /// </summary>
    public async Task<ControllerResult<SignDocumentSignFinishResponse>> SignDocumentSignFinish(SignDocumentSignStartResponse signStartResponse, AuthenticationMethod authenticationMethod, string pin)
    {
        var response = await documentsController.SignDocumentSignFinish(new SignDocumentSignFinishRequest
        {
            Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    /// <summary>
    /// The documents to sign and the signed ones whose name or description contains the filter.
    /// </summary>
    public async Task<List<IListItem>> SearchDocuments(string filter)
    {
        // The two lists are fetched one after the other. An error in one still lets the other's
        // documents through.
        var toSign = await GetDocumentsToSign();
        var history = await GetDocumentsHistory();
        // Documents to sign come first, then the history. A document present in both lists appears
        // twice.
        var documents = (toSign.HasError ? [] : toSign.Response.Documents ?? [])
            .Concat(history.HasError ? [] : history.Response.Documents ?? []);
        // A null or blank filter becomes empty and matches every document. Example: " loan " is
        // trimmed to "loan" and matches the name "Home Loan", since case is ignored.
        var text = filter?.Trim() ?? string.Empty;

        return documents
            .Where(document => text.Length == 0
                               || (document.Name?.Contains(text, StringComparison.OrdinalIgnoreCase) ?? false)
                               || (document.Description?.Contains(text, StringComparison.OrdinalIgnoreCase) ?? false))
            .Cast<IListItem>()
            .ToList();
    }

    public async Task<ControllerResult<CancelDocumentResponse>> CancelDocument(string documentHashedId)
    {
        var response = await documentsController.CancelDocument(new CancelDocumentRequest { HashedId = documentHashedId });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }
}
