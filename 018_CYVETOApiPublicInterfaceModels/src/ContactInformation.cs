/*
 * Describes one way to contact a company: its purpose, contact type, the contact detail itself,
 * its availability and the Company it belongs to.
 */
namespace CYVETO.Api.PublicInterface.Models
{
    using CYVETO.Api.PublicInterface.Models.Enums;
    public class ContactInformation
    {
        public string Purpose { get; set; }
        public ContactType Type { get; set; }
        public string Detail { get; set; }
        public string Availability { get; set; }
        public Company Company { get; set; }
    }
}
