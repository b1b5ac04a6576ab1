using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Response
{
    /// <summary>
    /// Response for the landing page, holding unread personal messages and landing messages as two
    /// separate lists.
    /// </summary>
    public class GetLandingCommunicationMessagesResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// List of unread personal communicationmessages
        /// </summary>
        public List<CommunicationMessageModel> UnreadPersonalCommunicationMessages { get; set; }
        /// <summary>
        /// List of landing communicationmessages
        /// </summary>
        public List<CommunicationMessageModel> LandingCommunicationMessages { get; set; }
        /// <summary>
        /// Message
        /// </summary>
        public MessageModel Message { get; set; }

    }
}
