/*
 * Declares reads and actions for communication messages and announcements. It covers unread
 * overviews and counts, document and personal messages filtered by status, deletion and read
 * marking by hashed id, attachment listing and download, announcements per display page, and a URL
 * lookup. Most results come wrapped in ControllerResult, while counts, read marking and
 * announcements return plain values.
 */
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.Communication.Enums;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;
using ZalriFen.Frontend.Shared.Modules.Communication.Response;
using ZalriFen.Frontend.Shared.Modules.Contact.Responses;

namespace MobileApp.Shared.Services;

public interface ICommunicationService
{
    Task<ControllerResult<GetOverviewUnreadMessagesResponse>> GetOverviewUnreadMessages();

    Task<int> CountDocumentMessagesToRead();

    Task<ControllerResult<GetDocumentCommunicationMessagesResponse>> GetDocumentCommunicationMessages();

    /// <summary>
    /// The statuses are a params array, so callers may pass any number of statuses, including none.
    /// GetPersonalMessages takes the same filter form.
    /// </summary>
    Task<int> CountMessages(params CommunicationMessageStatus[] statuses);

    Task<ControllerResult<GetPersonalCommunicationMessagesResponse>> GetPersonalMessages(params CommunicationMessageStatus[] statuses);

    Task<ControllerResult<DeleteCommunicationMessageResponse>> DeleteCommunicationMessage(string hashedId);

    Task<ControllerResult<GetCommunicationMessageAttachmentsResponse>> GetMessageAttachments(string hashedId);

    /// <summary>
    /// An attachment is addressed by its message's hashed id plus an integer attachment id.
    /// Document attachments in IDocumentService use a string hashed id instead.
    /// </summary>
    Task<ControllerResult<GetCommunicationMessageAttachmentFileResponse>> GetDocumentCommunicationMessageAttachmentData(
        string hashedId, int attachmentId);

    /// <summary>
    /// Reports its outcome as a bool rather than a ControllerResult.
    /// </summary>
    Task<bool> MarkCommunicationMessageAsRead(string hashedId);

    Task<IEnumerable<AnnouncementModel>> GetAnnouncements(AnnouncementDisplayPage displayPage);

    Task<ControllerResult<MarkAnnouncementResponse>> DeleteAnnouncement(string hashedId);
    
    Task<ControllerResult<GetSelvezoUrlsResponse>> GetVdkUrls();
}
