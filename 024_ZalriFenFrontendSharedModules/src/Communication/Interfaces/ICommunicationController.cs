/*
 * Declares the asynchronous calls for communication messages and announcements. They cover
 * fetching messages overall or by Landing, Personal or Document kind, fetching attachments and
 * attachment files, marking and deleting messages, and fetching and marking announcements. Each
 * call takes one request object and returns a Task of its matching response.
 */
using System;
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Communication.Request;
using ZalriFen.Frontend.Shared.Modules.Communication.Response;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Interfaces
{
    public interface ICommunicationController : IController
    {
        /// <summary>
        /// Callers of this member get a compiler warning naming GetOverviewBadges, but implementers
        /// must still provide it.
        /// </summary>
        [Obsolete("use GetOverviewBadges")]
        Task<GetOverviewUnreadMessagesResponse> GetOverviewUnreadMessages(GetOverviewUnreadMessagesRequest request);
        Task<GetCommunicationMessagesResponse> GetCommunicationMessages(GetCommunicationMessagesRequest request);
        /// <summary>
        /// The three kind-specific fetches mirror Landing, Personal and Document in
        /// CommunicationMessageType; Statement has no fetch of its own here.
        /// </summary>
        Task<GetLandingCommunicationMessagesResponse> GetLandingCommunicationMessages(GetLandingCommunicationMessagesRequest request);
        Task<GetPersonalCommunicationMessagesResponse> GetPersonalCommunicationMessages(GetPersonalCommunicationMessagesRequest request);
        Task<GetDocumentCommunicationMessagesResponse> GetDocumentCommunicationMessages(GetDocumentCommunicationMessagesRequest request);
        Task<GetCommunicationMessageAttachmentsResponse> GetCommunicationMessageAttachments(GetCommunicationMessageAttachmentsRequest request);
        Task<GetCommunicationMessageAttachmentFileResponse> GetCommunicationMessageAttachmentFile(GetCommunicationMessageAttachmentFileRequest request);
        Task<MarkCommunicationMessageResponse> MarkCommunicationMessage(MarkCommunicationMessageRequest request);
        Task<DeleteCommunicationMessageResponse> DeleteCommunicationMessage(DeleteCommunicationMessageRequest request);
        Task<GetAnnouncementsResponse> GetAnnouncements(GetAnnouncementsRequest request);
        Task<MarkAnnouncementResponse> MarkAnnouncement(MarkAnnouncementRequest request);
    }
}
