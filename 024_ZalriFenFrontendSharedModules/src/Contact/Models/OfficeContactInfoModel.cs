/*
 * Plain settable strings for an office's contact person, address parts, phone, email, appointment
 * link and Fsma; nothing is validated or defaulted, so any of them may be null.
 */
namespace ZalriFen.Frontend.Shared.Modules.Contact.Models
{
    public class OfficeContactInfoModel
    {
        public string Contact { get; set; }

        public string Street { get; set; }

        public string StreetNumber { get; set; }

        public string Bus { get; set; }

        public string ZipCode { get; set; }

        public string City { get; set; }

        public string PhoneNumber { get; set; }

        public string EmailAddress { get; set; }

        public string UrlAppointment { get; set; }

        public string Fsma { get; set; }
    }
}
