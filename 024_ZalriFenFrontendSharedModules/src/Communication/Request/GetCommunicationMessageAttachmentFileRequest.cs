using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Request
{
    /// <summary>
    /// Communication message attachment file request
    /// </summary>
    public class GetCommunicationMessageAttachmentFileRequest : RequestBase
    {
        /// <summary>
        /// Communication message hashed id
        /// </summary>
        public string HashedId { get; set; }

        /// <summary>
        /// Communication message attachment id
        /// </summary>
        public int AttachmentId { get; set; }
    }
}
