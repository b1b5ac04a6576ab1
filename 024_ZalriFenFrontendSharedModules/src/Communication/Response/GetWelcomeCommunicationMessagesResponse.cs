using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Response
{
    /// <summary>
    /// Response for the welcome view, holding unread messages separately from the full list of
    /// communication messages.
    /// </summary>
    public class GetWelcomeCommunicationMessagesResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// List of unread communicationmessages
        /// </summary>
        public List<CommunicationMessageModel> UnreadCommunicationMessages { get; set; }
        /// <summary>
        /// List of communicationmessages
        /// </summary>
        public List<CommunicationMessageModel> CommunicationMessages { get; set; }
        /// <summary>
        /// Message
        /// </summary>
        public MessageModel Message { get; set; }

    }
}
