using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Request
{
    /// <summary>
    /// Request for the attachment list of one communication message, identified by its hashed id.
    /// </summary>
    public class GetCommunicationMessageAttachmentsRequest : RequestBase
    {
        /// <summary>
        /// Communication message hashed id
        /// </summary>
        public string HashedId { get; set; }
    }
}
