/*
 * Request for an email with a subject, a body and an address, serialized under the lowercase names
 * "subject", "body" and "email".
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Mail
{
    [DataContract]
    public class CreateMobileAppEmailRequest : RequestBase
    {
        [DataMember(Name = "subject")]
        public string Subject { get; set; }
        [DataMember(Name = "body")]
        public string Body { get; set; }
        [DataMember(Name = "email")]
        public string Email { get; set; }
    }
}
