/*
 * Returns the personal communication messages with a message, in the same list shape as the
 * general messages response. The landing response, by contrast, carries unread personal messages
 * in a list of its own.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Response
{
    public class GetPersonalCommunicationMessagesResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// List of communicationmessages
        /// </summary>
        public List<CommunicationMessageModel> PersonalCommunicationMessages { get; set; }
        /// <summary>
        /// Message
        /// </summary>
        public MessageModel Message { get; set; }

    }
}
