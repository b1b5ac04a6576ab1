/*
 * Asks for one attachment's file, naming the document and the attachment by their hashed ids.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Documents.Requests
{
    public class GetDocumentAttachmentFileRequest : RequestBase
    {
        public string HashedIdDocument { get; set; }

        public string HashedIdAttachment { get; set; }
    }
}
