/*
 * Returns the attachment's raw bytes together with a general result code and a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Documents.Responses
{
    public class GetDocumentAttachmentFileResponse : ResponseBase<GeneralResultCode>
    {
        public byte[] AttachmentByteArray { get; set; }

        public MessageModel Message { get; set; }
    }
}
