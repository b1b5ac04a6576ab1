using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Request
{
    /// <summary>
    /// Request to delete one communication message, identified by its hashed id.
    /// </summary>
    public class DeleteCommunicationMessageRequest : RequestBase
    {
        /// <summary>
        /// Communication message hashed id
        /// </summary>
        public string HashedId { get; set; }
    }
}
