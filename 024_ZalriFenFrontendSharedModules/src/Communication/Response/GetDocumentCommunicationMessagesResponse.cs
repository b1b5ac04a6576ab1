using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Response
{
    /// <summary>
    /// Response with document messages and their attachments; each Attachments key is the hashed id
    /// of a message in DocumentCommunicationMessages.
    /// </summary>
    public class GetDocumentCommunicationMessagesResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// List of communicationmessages
        /// </summary>
        public List<CommunicationMessageModel> DocumentCommunicationMessages { get; set; }
        /// <summary>
        /// Dictionary of Attachments, key = CommMessageHashedId
        /// </summary>
        public Dictionary<string, List<CommunicationMessageAttachmentModel>> Attachments { get; set; }
        /// <summary>
        /// Message
        /// </summary>
        public MessageModel Message { get; set; }

    }
}
