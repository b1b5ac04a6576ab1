/*
 * Carries a contact-us form submission, with DisplayName labels for each labelled field. Only
 * LastName and Enquiry are marked Required; every other field may be left empty. The email field
 * uses the custom EmailAddress annotation, and IsAuthenticated is a plain flag with no annotation.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using CYVETO.Api.PublicInterface.CustomDataAnnotations;
using CYVETO.Api.PublicInterface.Models.Enums;

namespace CYVETO.Api.PublicInterface.Models
{
    public class ContactUsRequest
    {
        public Company Company { get; set; }

        [DisplayName("Tell us about")]
        public string TellUsAbout { get; set; }

        [DisplayName("Title")]
        public string Title { get; set; }

        [DisplayName("First name")]
        public string FirstName { get; set; }

        [DisplayName("Last name")]
        [Required]
        public string LastName { get; set; }

        /// <summary>
        /// The namespace prefix is needed because System.ComponentModel.DataAnnotations also
        /// defines an EmailAddress attribute. The prefix picks the custom one and avoids an
        /// ambiguous reference.
        /// </summary>
        [DisplayName("Email Address")]
        [CustomDataAnnotations.EmailAddress]
        public string EmailAddress { get; set; }

        /// <summary>
        /// Has no DisplayName, so any label shown for it falls back to the property name.
        /// </summary>
        public string TelephoneNumber { get; set; }

        [DisplayName("Your enquiry")]
        [Required]
        public string Enquiry { get; set; }

        [DisplayName("Customer reference number")]
        public string CustomerReferenceNumber { get; set; }


        [DisplayName("Street & number")]
        public string StreetAndNumber { get; set; }


        [DisplayName("Post Code")]
        public string PostCode { get; set; }

        public bool IsAuthenticated { get; set; }
    }
}
