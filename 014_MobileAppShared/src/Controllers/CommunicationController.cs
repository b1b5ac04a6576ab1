/*
 * Implements the communication interface on the client by handing every call to the PostAsync
 * helper inherited from the base class. Each method passes its request together with a lambda that
 * selects the interface member of the same name, and returns the resulting task without awaiting
 * or changing it. The class keeps no state of its own, so its methods may be called in any order.
 */
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.Communication.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Communication.Request;
using ZalriFen.Frontend.Shared.Modules.Communication.Response;

namespace MobileApp.Shared.Controllers;

/// <summary>
/// The base class takes the same interface this class implements, which is why each selector lambda
/// below is written against ICommunicationController.
/// </summary>
internal class CommunicationController : ClientControllerBase<ICommunicationController>, ICommunicationController
{
    /// <summary>
    /// The client is not checked or stored here; it goes to the base constructor unchanged.
    /// </summary>
    public CommunicationController(DrameLix.Communication.IWebApiClient webApiClient) : base(webApiClient) { }

    /// <summary>
    /// Every method follows this shape: the request type comes first and the response type second,
    /// and the lambda names the member being implemented. A new or renamed method must keep these
    /// three in step.
    /// </summary>
    public Task<GetOverviewUnreadMessagesResponse> GetOverviewUnreadMessages(GetOverviewUnreadMessagesRequest request)
        => PostAsync<GetOverviewUnreadMessagesRequest, GetOverviewUnreadMessagesResponse>(x => x.GetOverviewUnreadMessages, request);

    public Task<GetCommunicationMessagesResponse> GetCommunicationMessages(GetCommunicationMessagesRequest request)
        => PostAsync<GetCommunicationMessagesRequest, GetCommunicationMessagesResponse>(x => x.GetCommunicationMessages, request);

    public Task<GetLandingCommunicationMessagesResponse> GetLandingCommunicationMessages(GetLandingCommunicationMessagesRequest request)
        => PostAsync<GetLandingCommunicationMessagesRequest, GetLandingCommunicationMessagesResponse>(x => x.GetLandingCommunicationMessages, request);

    public Task<GetPersonalCommunicationMessagesResponse> GetPersonalCommunicationMessages(GetPersonalCommunicationMessagesRequest request)
        => PostAsync<GetPersonalCommunicationMessagesRequest, GetPersonalCommunicationMessagesResponse>(x => x.GetPersonalCommunicationMessages, request);

    public Task<GetDocumentCommunicationMessagesResponse> GetDocumentCommunicationMessages(GetDocumentCommunicationMessagesRequest request)
        => PostAsync<GetDocumentCommunicationMessagesRequest, GetDocumentCommunicationMessagesResponse>(x => x.GetDocumentCommunicationMessages, request);

    public Task<GetCommunicationMessageAttachmentsResponse> GetCommunicationMessageAttachments(GetCommunicationMessageAttachmentsRequest request)
        => PostAsync<GetCommunicationMessageAttachmentsRequest, GetCommunicationMessageAttachmentsResponse>(x => x.GetCommunicationMessageAttachments, request);

    public Task<GetCommunicationMessageAttachmentFileResponse> GetCommunicationMessageAttachmentFile(GetCommunicationMessageAttachmentFileRequest request)
        => PostAsync<GetCommunicationMessageAttachmentFileRequest, GetCommunicationMessageAttachmentFileResponse>(x => x.GetCommunicationMessageAttachmentFile, request);

    public Task<MarkCommunicationMessageResponse> MarkCommunicationMessage(MarkCommunicationMessageRequest request)
        => PostAsync<MarkCommunicationMessageRequest, MarkCommunicationMessageResponse>(x => x.MarkCommunicationMessage, request);

    /// <summary>
    /// Delete and mark operations go through PostAsync too; no method here uses any other call.
    /// </summary>
    public Task<DeleteCommunicationMessageResponse> DeleteCommunicationMessage(DeleteCommunicationMessageRequest request)
        => PostAsync<DeleteCommunicationMessageRequest, DeleteCommunicationMessageResponse>(x => x.DeleteCommunicationMessage, request);

    public Task<GetAnnouncementsResponse> GetAnnouncements(GetAnnouncementsRequest request)
        => PostAsync<GetAnnouncementsRequest, GetAnnouncementsResponse>(x => x.GetAnnouncements, request);

    /// <summary>
    /// Announcements follow the same request and response pairing as the message methods above.
    /// </summary>
    public Task<MarkAnnouncementResponse> MarkAnnouncement(MarkAnnouncementRequest request)
        => PostAsync<MarkAnnouncementRequest, MarkAnnouncementResponse>(x => x.MarkAnnouncement, request);
}
