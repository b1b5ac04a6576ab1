/*
 * Holds document and message state and counts for all documents, documents to read and documents
 * to sign, with matching description strings and an IsCountingDocuments flag. CountDocuments
 * returns a bare Task, so anything it computes can only be read back through these properties.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;
using ZalriFen.Frontend.Shared.Modules.Documents.Models;

namespace MobileApp.Shared.Managers;

public interface IDocumentManager
    : IManager
{
    MessageModel Message { get; set; }
    DocumentInfoModel SelectedSignDocument { get; set; }
    CommunicationMessageModel SelectedCommunicationDocument { get; set; }
    Dictionary<string, List<CommunicationMessageAttachmentModel>> CommunicationAttachments { get; set; }
    int DocumentsCount { get; set; }
    int DocumentsToReadCount { get; set; }
    int DocumentsToSignCount { get; set; }
    string DocumentsToReadDescription { get; set; }
    string DocumentsToSignDescription { get; set; }
    bool IsCountingDocuments { get; set; }

    Task CountDocuments();
}
