/*
 * Returns the attachments of one communication message as CommunicationMessageAttachmentModel
 * entries plus a message. The model holds no content bytes; those arrive in AttachmentData of the
 * attachment file response.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Response
{
    public class GetCommunicationMessageAttachmentsResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// List of attachments
        /// </summary>
        public List<CommunicationMessageAttachmentModel> Attachments { get; set; }
        /// <summary>
        /// Message
        /// </summary>
        public MessageModel Message { get; set; }
    }
}
