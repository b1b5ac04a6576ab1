// Stands in for the bank's mobile server: messages and announcements, documents to sign, offices and links.
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Communication.Enums;
using ZalriFen.Frontend.Shared.Modules.Communication.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;
using ZalriFen.Frontend.Shared.Modules.Communication.Request;
using ZalriFen.Frontend.Shared.Modules.Communication.Response;
using ZalriFen.Frontend.Shared.Modules.Contact.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Contact.Requests;
using ZalriFen.Frontend.Shared.Modules.Contact.Responses;
using ZalriFen.Frontend.Shared.Modules.Contact.Enums;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;
using ZalriFen.Frontend.Shared.Modules.Documents.Enums;
using ZalriFen.Frontend.Shared.Modules.Documents.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Documents.Models;
using ZalriFen.Frontend.Shared.Modules.Documents.Requests;
using ZalriFen.Frontend.Shared.Modules.Documents.Responses;

namespace BankServer.Controllers;

public class CommunicationController(Server server, ServerSession session) : BankController(server, session), ICommunicationController
{
    private IEnumerable<Message> Visible => Subscription.Messages.Where(m => m.Model.Status != CommunicationMessageStatus.Deleted && m.Model.ValidTillDate >= DateTime.Today);

    public Task<GetOverviewUnreadMessagesResponse> GetOverviewUnreadMessages(GetOverviewUnreadMessagesRequest request) =>
        Done(new GetOverviewUnreadMessagesResponse { CountUnreadPersonalMessages = ToSign.UnreadMessages(Subscription) });

    public Task<GetCommunicationMessagesResponse> GetCommunicationMessages(GetCommunicationMessagesRequest request) =>
        Done(new GetCommunicationMessagesResponse { CommunicationMessages = Visible.Select(m => (CommunicationMessageModel)m.Model).ToList() });

    public Task<GetLandingCommunicationMessagesResponse> GetLandingCommunicationMessages(GetLandingCommunicationMessagesRequest request) => Done(new GetLandingCommunicationMessagesResponse
    {
        UnreadPersonalCommunicationMessages = Visible.Where(m => !m.IsDocument && m.Model.Status == CommunicationMessageStatus.Unread).Select(m => (CommunicationMessageModel)m.Model).ToList(),
        LandingCommunicationMessages = Visible.Where(m => !m.IsDocument).Take(3).Select(m => (CommunicationMessageModel)m.Model).ToList()
    });

    public Task<GetPersonalCommunicationMessagesResponse> GetPersonalCommunicationMessages(GetPersonalCommunicationMessagesRequest request) =>
        Done(new GetPersonalCommunicationMessagesResponse { PersonalCommunicationMessages = Visible.Where(m => !m.IsDocument).OrderByDescending(m => m.Model.CreationDate).Select(m => (CommunicationMessageModel)m.Model).ToList() });

    public Task<GetDocumentCommunicationMessagesResponse> GetDocumentCommunicationMessages(GetDocumentCommunicationMessagesRequest request)
    {
        var documents = Visible.Where(m => m.IsDocument).OrderByDescending(m => m.Model.CreationDate).ToList();
        return Done(new GetDocumentCommunicationMessagesResponse
        {
            DocumentCommunicationMessages = documents.Select(m => (CommunicationMessageModel)m.Model).ToList(),
            Attachments = documents.ToDictionary(m => m.Model.HashedId, m => m.Attachments)
        });
    }

    public Task<GetCommunicationMessageAttachmentsResponse> GetCommunicationMessageAttachments(GetCommunicationMessageAttachmentsRequest request) =>
        Done(new GetCommunicationMessageAttachmentsResponse { Attachments = Find(request.HashedId).Attachments });

    public Task<GetCommunicationMessageAttachmentFileResponse> GetCommunicationMessageAttachmentFile(GetCommunicationMessageAttachmentFileRequest request)
    {
        var message = Find(request.HashedId);
        var attachment = message.Attachments.FirstOrDefault(a => a.AttachmentId == request.AttachmentId) ?? throw new ActionRefusedException("This message has no such attachment.");
        if (message.Model.Status == CommunicationMessageStatus.Unread)
        {
            message.Model.Status = CommunicationMessageStatus.Read;
        }

        return Done(new GetCommunicationMessageAttachmentFileResponse { AttachmentData = Bank.Pdf($"{message.Model.Subject} - {attachment.AttachmentName}") });
    }

    public Task<MarkCommunicationMessageResponse> MarkCommunicationMessage(MarkCommunicationMessageRequest request)
    {
        var message = Find(request.HashedId);
        if (message.Model.Status is not (CommunicationMessageStatus.AlwaysRead or CommunicationMessageStatus.AlwaysUnread))
        {
            message.Model.Status = request.Status;
        }

        return Done(new MarkCommunicationMessageResponse());
    }

    public Task<DeleteCommunicationMessageResponse> DeleteCommunicationMessage(DeleteCommunicationMessageRequest request)
    {
        var message = Find(request.HashedId);
        if (message.Model.ReadOnly)
        {
            return Done(new DeleteCommunicationMessageResponse { ResultCode = GeneralResultCode.Error, Message = Error("This message cannot be deleted.") });
        }

        message.Model.Status = CommunicationMessageStatus.Deleted;
        return Done(new DeleteCommunicationMessageResponse());
    }

    /// <summary>The announcements the customer has not closed (before log-in: all removable ones are shown).</summary>
    public Task<GetAnnouncementsResponse> GetAnnouncements(GetAnnouncementsRequest request)
    {
        var closed = Session.Subscription?.ReadAnnouncements ?? [];
        var shown = request.DisplayPage is AnnouncementDisplayPage.ServicesPage or AnnouncementDisplayPage.LoginPage or AnnouncementDisplayPage.LandingPage
            ? Bank.Announcements.Where(a => !closed.Contains(a.HashedId)).ToList()
            : [];
        return Done(new GetAnnouncementsResponse { Announcements = shown });
    }

    public Task<MarkAnnouncementResponse> MarkAnnouncement(MarkAnnouncementRequest request)
    {
        var announcement = Bank.Announcements.FirstOrDefault(a => a.HashedId == request.HashedId) ?? throw new ActionRefusedException("Unknown announcement.");
        if (request.AnnouncementAction == AnnouncementActionType.Close && announcement.IsRemovable)
        {
            Subscription.ReadAnnouncements.Add(announcement.HashedId);
        }

        return Done(new MarkAnnouncementResponse());
    }

    private Message Find(string hashedId) => Subscription.Messages.FirstOrDefault(m => m.Model.HashedId == hashedId && m.Model.Status != CommunicationMessageStatus.Deleted)
                                             ?? throw new ActionRefusedException("This message does not exist (any more).");
}

/// <summary>Documents the bank asks to sign (a signature makes them fully signed), and their archive.</summary>
public class DocumentsController(Server server, ServerSession session) : BankController(server, session), IDocumentsController
{
    public Task<GetDocumentsToSignResponse> GetDocumentsToSign(GetDocumentsToSignRequest request) =>
        Done(new GetDocumentsToSignResponse { Documents = Subscription.Documents.Where(d => d.SignDocumentRequestStatus is SignDocumentRequestStatus.Unsigned or SignDocumentRequestStatus.PartlySigned).Select(Info).ToList() });

    public Task<GetDocumentsHistoryResponse> GetDocumentsHistory(GetDocumentsHistoryRequest request) =>
        Done(new GetDocumentsHistoryResponse { Documents = Subscription.Documents.Where(d => d.SignDocumentRequestStatus is not (SignDocumentRequestStatus.Unsigned or SignDocumentRequestStatus.PartlySigned)).Select(Info).ToList() });

    public Task<GetDocumentDetailResponse> GetDocumentDetail(GetDocumentDetailRequest request) => Done(new GetDocumentDetailResponse { Document = Find(request.HashedId) });

    public Task<GetDocumentAttachmentFileResponse> GetDocumentAttachmentFile(GetDocumentAttachmentFileRequest request)
    {
        var document = Find(request.HashedIdDocument);
        var attachment = document.Attachments.FirstOrDefault(a => a.HashedId == request.HashedIdAttachment) ?? throw new ActionRefusedException("This document has no such attachment.");
        return Done(new GetDocumentAttachmentFileResponse { AttachmentByteArray = Bank.Pdf($"{document.Name}: {document.Description}") });
    }

    public Task<CancelDocumentResponse> CancelDocument(CancelDocumentRequest request)
    {
        var document = Find(request.HashedId);
        if (!document.CanUserCancel)
        {
            return Done(new CancelDocumentResponse { ResultCode = GeneralResultCode.Error, Message = Error("This document can no longer be cancelled.") });
        }

        document.SignDocumentRequestStatus = SignDocumentRequestStatus.Canceled;
        document.SignStatusDescription = "Cancelled";
        document.CanUserSign = document.CanUserCancel = false;
        return Done(new CancelDocumentResponse());
    }

    public Task<SignDocumentSignStartResponse> SignDocumentSignStart(SignDocumentSignStartRequest request)
    {
        var document = Find(request.HashedId);
        if (!document.CanUserSign)
        {
            return Done(new SignDocumentSignStartResponse { ResultCode = GeneralResultCode.Error, Message = Error("This document needs no signature of yours.") });
        }

        return Done(StartSigning<SignDocumentSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"document \"{document.Name}\"", _ =>
        {
            document.SignDocuments.Add(new SignDocumentModel { Date = DateTime.Now, User = Customer.Name, ChannelDescription = "Mobile app" });
            document.SignDocumentRequestStatus = SignDocumentRequestStatus.FullySigned;
            document.SignStatusDescription = "Signed";
            document.CanUserSign = document.CanUserCancel = false;
        }));
    }

    public Task<SignDocumentSignFinishResponse> SignDocumentSignFinish(SignDocumentSignFinishRequest request) =>
        Done(FinishSigning<SignDocumentSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    private DocumentDetailInfoModel Find(string hashedId) => Subscription.Documents.FirstOrDefault(d => d.HashedId == hashedId) ?? throw new ActionRefusedException("Unknown document.");

    private static DocumentInfoModel Info(DocumentDetailInfoModel document) => new()
    {
        HashedId = document.HashedId, CreationDate = document.CreationDate, Name = document.Name, Description = document.Description, SignDocumentRequestStatus = document.SignDocumentRequestStatus,
        SignStatusDescription = document.SignStatusDescription, SignDocuments = document.SignDocuments, CanUserSign = document.CanUserSign, CanUserCancel = document.CanUserCancel
    };
}

public class ContactController(Server server, ServerSession session) : BankController(server, session), IContactController
{
    private static readonly OfficeInfoModel CustomerCareCenter = new()
    {
        HashedId = "ccc", Name = "Customer care center", OfficeType = OfficeType.ContactCenter,
        ContactInfo = new OfficeContactInfoModel { PhoneNumber = "+32 78 00 00 00", EmailAddress = "help@bank.example", Contact = "Customer care" }
    };

    public Task<GetSelvezoUrlsResponse> GetSelvezoUrls(GetSelvezoUrlsRequest request) =>
        Done(new GetSelvezoUrlsResponse { UrlFaq = UserAccountController.Urls.UrlFaq, UrlAppointment = UserAccountController.Urls.UrlAppointment, UrlFindOffice = UserAccountController.Urls.UrlFindOffice });

    public Task<GetAllOfficesResponse> GetAllOffices(GetAllOfficesRequest request) =>
        Done(new GetAllOfficesResponse { Offices = Bank.Offices, CustomerCareCenter = CustomerCareCenter });

    /// <summary>The offices of the customer's accounts: the customer's own office first.</summary>
    public Task<GetOfficesUserAccountResponse> GetOfficesUserAccount(GetOfficesUserAccountRequest request)
    {
        var ids = new[] { Customer.OfficeId }.Concat(Subscription.Accounts.Select(a => a.Model.HashedIdOffice)).Where(id => id != null).Distinct();
        return Done(new GetOfficesUserAccountResponse { Offices = ids.Select(id => Bank.Offices.FirstOrDefault(o => o.HashedId == id)).Where(o => o != null).ToList(), CustomerCareCenter = CustomerCareCenter });
    }
}
