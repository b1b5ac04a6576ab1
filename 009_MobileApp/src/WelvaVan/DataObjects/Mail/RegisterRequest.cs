/*
 * Request body that holds both mail fields and account fields. A mail type, an optional reference
 * id, sender and recipient strings, a subject, a body and attachment strings sit beside the
 * account fields that follow the existing comment. Every member uses a lowercase wire name.
 */
using WelvaVan.DataObjects.Enums;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Mail
{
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
        [DataMember(Name = "to")]
        public string To { get; set; }
        /// <summary>
        /// From, To, Cc and Bcc are single strings, and this type does not fix how several
        /// addresses would be joined into one string.
        /// </summary>
        [DataMember(Name = "cc")]
        public string Cc { get; set; }
        [DataMember(Name = "bcc")]
        public string Bcc { get; set; }
        /// <summary>
        /// Attachments has no initializer and the class has no constructor, so it stays null until
        /// a caller assigns a list.
        /// </summary>
        [DataMember(Name = "attachments")]
        public List<string> Attachments { get; set; }

        // The account registration (account/register) and profile update sent by the registration page.
        [DataMember(Name = "token")]
        public string Token { get; set; }
        /// <summary>
        /// IsNewUser is a plain bool, so it serializes as false when it is never set.
        /// </summary>
        [DataMember(Name = "isnewuser")]
        public bool IsNewUser { get; set; }
        [DataMember(Name = "email")]
        public string Email { get; set; }
        [DataMember(Name = "password")]
        public string Password { get; set; }
        /// <summary>
        /// Password and NewPassword are separate fields, so one request can carry two password
        /// values at once.
        /// </summary>
        [DataMember(Name = "newpassword")]
        public string NewPassword { get; set; }
        [DataMember(Name = "gender")]
        public Gender Gender { get; set; }
        [DataMember(Name = "firstname")]
        public string FirstName { get; set; }
        [DataMember(Name = "lastname")]
        public string LastName { get; set; }
        /// <summary>
        /// Birthdate is a string rather than a date type, so its format must be agreed between
        /// sender and receiver.
        /// </summary>
        [DataMember(Name = "birthdate")]
        public string Birthdate { get; set; }
        [DataMember(Name = "phone")]
        public string Phone { get; set; }
        [DataMember(Name = "address")]
        public string Address { get; set; }
        [DataMember(Name = "streetnumber")]
        public string StreetNumber { get; set; }
        [DataMember(Name = "addressinformation")]
        public string AddressInformation { get; set; }
        [DataMember(Name = "postalcode")]
        public string PostalCode { get; set; }
        [DataMember(Name = "city")]
        public string City { get; set; }
        [DataMember(Name = "privilegetoken")]
        public string PrivilegeToken { get; set; }
        [DataMember(Name = "preferences")]
        public string Preferences { get; set; }
    }
}
