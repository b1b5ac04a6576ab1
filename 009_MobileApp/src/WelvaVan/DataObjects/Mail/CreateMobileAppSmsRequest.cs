/*
 * Request carrying a message text and an email field, named "message" and "email" when serialized.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Mail
{
    public class CreateMobileAppSmsRequest : RequestBase
    {
        [DataMember(Name = "message")]
        public string Message { get; set; }
        [DataMember(Name = "email")]
        public string Email { get; set; }
    }
}
