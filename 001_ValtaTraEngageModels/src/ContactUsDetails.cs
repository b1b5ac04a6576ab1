/*
 * Carries contact details and a set of web addresses as plain strings, alongside the result and
 * locale fields inherited from BaseModel; no value is checked or parsed.
 */
namespace ValtaTra.Engage.Models
{
    public class ContactUsDetails : BaseModel
    {
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string OfficeHours { get; set; }
        public string Address { get; set; }
        public string Website { get; set; }
        public string TermsUrl { get; set; }
        public string PrivacyUrl { get; set; }
        public string SignupUrl { get; set; }
        public string ChangePassUrl { get; set; }
    }
}
