/*
 * Returns CommunicationMessageModel entries and a message. Each entry carries metadata and an
 * attachment count but no HTML body, which only the CommunicationMessageWebbankingModel subclass
 * adds.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Response
{
    public class GetCommunicationMessagesResponse : ResponseBase<GeneralResultCode>
    {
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
