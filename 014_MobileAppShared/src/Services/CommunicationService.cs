/*
 * Wraps the communication and contact controllers for the app's message screens. Each method
 * builds a request, awaits the controller, and then either turns the response into a
 * ControllerResult through CreateControllerResult or reduces it to a count, a flag or a list. The
 * counting methods reuse the fetch methods and treat a failed fetch as zero. GetPersonalMessages
 * narrows the server's list after the call rather than asking the server for a subset. No state is
 * kept between calls apart from the static array of unread statuses.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Communication.Enums;
using ZalriFen.Frontend.Shared.Modules.Communication.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;
using ZalriFen.Frontend.Shared.Modules.Communication.Request;
using ZalriFen.Frontend.Shared.Modules.Communication.Response;
using ZalriFen.Frontend.Shared.Modules.Contact.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Contact.Requests;
using ZalriFen.Frontend.Shared.Modules.Contact.Responses;

namespace MobileApp.Shared.Services;

/// <summary>
/// The bank's messages to the user (personal messages, documents, announcements) and its web
/// links.
/// </summary>
public class CommunicationService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    ICommunicationController communicationController, IContactController contactController)
    : BaseService(platform, logHandler, installationProcessor, securityApi), ICommunicationService
{
    /// <summary>
    /// Both statuses count as unread. CountDocumentMessagesToRead tests each message's status
    /// against this array.
    /// </summary>
    private static readonly CommunicationMessageStatus[] UnreadStatuses = [CommunicationMessageStatus.Unread, CommunicationMessageStatus.AlwaysUnread];

    public async Task<ControllerResult<GetOverviewUnreadMessagesResponse>> GetOverviewUnreadMessages()
    {
        // Only the message is passed on here, with no result code, unlike the other calls in this
        // class.
        var response = await communicationController.GetOverviewUnreadMessages(new GetOverviewUnreadMessagesRequest());
        return CreateControllerResult(response, response?.Message);
    }

    public async Task<int> CountDocumentMessagesToRead()
    {
        var result = await GetDocumentCommunicationMessages();
        // A failed fetch gives 0, the same as having nothing to read, and a null list counts as
        // empty. Example: messages in Unread, Read and AlwaysUnread give 2.
        return result.HasError ? 0 : (result.Response.DocumentCommunicationMessages ?? []).Count(message => UnreadStatuses.Contains(message.Status));
    }

    public async Task<ControllerResult<GetDocumentCommunicationMessagesResponse>> GetDocumentCommunicationMessages()
    {
        var response = await communicationController.GetDocumentCommunicationMessages(new GetDocumentCommunicationMessagesRequest());
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    /// <summary>
    /// The personal messages in one of the statuses (unread ones without statuses).
    /// </summary>
    public async Task<int> CountMessages(params CommunicationMessageStatus[] statuses)
    {
        // The statuses go straight to GetPersonalMessages, so the count is taken from the list it
        // has already filtered. An error gives 0.
        var result = await GetPersonalMessages(statuses);
        return result.HasError ? 0 : result.Response.PersonalCommunicationMessages?.Count ?? 0;
    }

    /// <summary>
    /// The personal messages, narrowed to the statuses given (all but deleted ones without statuses).
    /// </summary>
    public async Task<ControllerResult<GetPersonalCommunicationMessagesResponse>> GetPersonalMessages(params CommunicationMessageStatus[] statuses)
    {
        var response = await communicationController.GetPersonalCommunicationMessages(new GetPersonalCommunicationMessagesRequest());
        var result = CreateControllerResult(response, response?.Message, response?.ResultCode);

        // On error the filter is skipped, and the response stays as the controller returned it.
        if (!result.HasError)
        {
            // Null or empty statuses both take the fallback: every enum value except Deleted.
            // Example: with no statuses, messages Unread, Read and Deleted keep the first two;
            // with Read alone, only the Read one is kept.
            var wanted = statuses is { Length: > 0 } ? statuses : Enum.GetValues<CommunicationMessageStatus>().Where(status => status != CommunicationMessageStatus.Deleted).ToArray();
            // The filtered list replaces the list on the response object itself. A null list from
            // the server becomes an empty one.
            response.PersonalCommunicationMessages = (response.PersonalCommunicationMessages ?? []).Where(message => wanted.Contains(message.Status)).ToList();
        }

        return result;
    }

    public async Task<ControllerResult<DeleteCommunicationMessageResponse>> DeleteCommunicationMessage(string hashedId)
    {
        var response = await communicationController.DeleteCommunicationMessage(new DeleteCommunicationMessageRequest { HashedId = hashedId });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<GetCommunicationMessageAttachmentsResponse>> GetMessageAttachments(string hashedId)
    {
        var response = await communicationController.GetCommunicationMessageAttachments(new GetCommunicationMessageAttachmentsRequest { HashedId = hashedId });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<GetCommunicationMessageAttachmentFileResponse>> GetDocumentCommunicationMessageAttachmentData(string hashedId, int attachmentId)
    {
        // The attachment is picked by the message's hashed id and the numeric attachment id
        // together.
        var response = await communicationController.GetCommunicationMessageAttachmentFile(new GetCommunicationMessageAttachmentFileRequest { HashedId = hashedId, AttachmentId = attachmentId });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<bool> MarkCommunicationMessageAsRead(string hashedId)
    {
        // Only the Read status is ever sent. The result is true only for a Success result code, so
        // a null response gives false.
        var response = await communicationController.MarkCommunicationMessage(new MarkCommunicationMessageRequest { HashedId = hashedId, Status = CommunicationMessageStatus.Read });
        return response?.ResultCode == GeneralResultCode.Success;
    }

    public async Task<IEnumerable<AnnouncementModel>> GetAnnouncements(AnnouncementDisplayPage displayPage)
    {
        // Onboarding support is always declared. A failure and a null list both give an empty
        // sequence, so the caller cannot tell them apart.
        var response = await communicationController.GetAnnouncements(new GetAnnouncementsRequest { IsOnboardingSupported = true, DisplayPage = displayPage });
        return response?.ResultCode == GeneralResultCode.Success ? response.Announcements ?? [] : [];
    }

    /// <summary>
    /// Removing an announcement marks it closed, so it is not shown again.
    /// </summary>
    public async Task<ControllerResult<MarkAnnouncementResponse>> DeleteAnnouncement(string hashedId)
    {
        var response = await communicationController.MarkAnnouncement(new MarkAnnouncementRequest { HashedId = hashedId, AnnouncementAction = AnnouncementActionType.Close });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<GetSelvezoUrlsResponse>> GetVdkUrls()
    {
        // The web links come from the contact controller, the only call here that does not go
        // through the communication controller.
        var response = await contactController.GetSelvezoUrls(new GetSelvezoUrlsRequest());
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }
}
