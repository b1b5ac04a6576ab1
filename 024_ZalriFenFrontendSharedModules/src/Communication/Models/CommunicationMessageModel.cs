using System.Collections.Generic;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Communication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Models
{
    /// <summary>
    /// One communication message as listed by the frontend; implements IListItem so it can be used
    /// in list handling.
    /// </summary>
    public class CommunicationMessageModel: IListItem
    {

        /// <summary>
        /// 16 numerical character reference id
        /// </summary>
        public string ReferenceNumber { get; set; }

        /// <summary>
        /// Hashed id of the communication message
        /// </summary>
        public string HashedId { get; set; }

        /// <summary>
        /// A list of communication message ids that belong together and are considered a single communication message.
        /// Not to be used when only updating a single communication message.
        /// </summary>
        public List<int> LinkedMessages { get; set; }
        /// <summary>
        /// Creation date of the document
        /// </summary>
        public System.DateTime CreationDate { get; set; }

        /// <summary>
        /// The starting date of the period for which the communication is valid.
        /// </summary>
        public System.DateTime ValidFromDate { get; set; }

        /// <summary>
        /// The ending date of the period for which the communication is valid.
        /// </summary>
        public System.DateTime ValidTillDate { get; set; }

        /// <summary>
        /// Available statuses are: Unread, Read, Processed
        /// </summary>
        public CommunicationMessageStatus Status { get; set; }

        /// <summary>
        /// the sender
        /// </summary>
        public string Sender { get; set; }

        /// <summary>
        /// subject
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// if true: the Api client can't change the status of this message.
        /// An example is the landing page communication messages.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Amount of Attachments
        /// </summary>
        public int AttachmentCount { get; set; }
    }

    /// <summary>
    /// Web banking variant that also carries the message body as HTML, which the base model leaves
    /// out.
    /// </summary>
    public class CommunicationMessageWebbankingModel : CommunicationMessageModel
    {
        /// <summary>
        /// Content of the document
        /// </summary>
        public string ContentHtml { get; set; }
    }
}
