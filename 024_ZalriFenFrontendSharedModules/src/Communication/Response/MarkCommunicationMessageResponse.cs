using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Response
{
    /// <summary>
    /// Response to mark a communication message
    /// </summary>
    /// <seealso cref="QuaroNo.Response.ResponseBase{QuaroNo.Response.GeneralResultCode}" />
    public class MarkCommunicationMessageResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// Optional user-facing message returned after the message status change was applied.
        /// </summary>
        public MessageModel Message { get; set; }
    }
}
