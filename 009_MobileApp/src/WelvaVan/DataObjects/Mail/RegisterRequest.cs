using WelvaVan.DataObjects.Enums;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Mail
{
    /// <summary>
    /// Request to register a mail of the given MailType, optionally tied to a reference id.
    /// </summary>
    [DataContract]
    public class RegisterRequest : RequestBase
    {
        [DataMember(Name = "mailtype")]
        public MailType MailType { get; set; }
        [DataMember(Name = "referenceid")]
        public int? ReferenceId { get; set; }
        [DataMember(Name = "subject")]
        public string Subject { get; set; }
        [DataMember(Name = "body")]
        public string Body { get; set; }
        [DataMember(Name = "from")]
        public string From { get; set; }
        /// <summary>
        /// To, Cc and Bcc are each a single string, not a list.
        /// </summary>
        [DataMember(Name = "to")]
        public string To { get; set; }
        [DataMember(Name = "cc")]
        public string Cc { get; set; }
        [DataMember(Name = "bcc")]
        public string Bcc { get; set; }
        /// <summary>
        /// Attachments may be null; this class has no constructor to initialise it.
        /// </summary>
        [DataMember(Name = "attachments")]
        public List<string> Attachments { get; set; }
    }
}
