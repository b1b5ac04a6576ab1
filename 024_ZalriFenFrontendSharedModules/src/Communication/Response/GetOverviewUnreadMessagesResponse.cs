using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Response
{
    /// <summary>
    /// Response with the count of unread personal messages; unlike its siblings it derives from the
    /// non-generic ResponseBase.
    /// </summary>
    public class GetOverviewUnreadMessagesResponse : ResponseBase
    {
        /// <summary>
        /// Amount of valid unread personal messages found
        /// </summary>
        public int CountUnreadPersonalMessages { get; set; }

        /// <summary>
        /// Message
        /// </summary>
        public MessageModel Message { get; set; }
    }
}
