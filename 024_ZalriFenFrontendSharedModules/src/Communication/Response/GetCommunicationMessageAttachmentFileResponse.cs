using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Response
{
    /// <summary>
    /// Get communication messages attachment file
    /// </summary>
    public class GetCommunicationMessageAttachmentFileResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// Bytes of attachment file content
        /// </summary>
        public byte[] AttachmentData { get; set; }

        /// <summary>
        /// Message
        /// </summary>
        public MessageModel Message { get; set; }
    }
}
