/*
 * Holds the enquiry form fields as plain auto-properties that raise no change notification;
 * IsValid always returns true.
 */
namespace MobileApp.Shared.ViewModels
{
    public class EnquiryViewModel : BaseViewModel
    {
        public string TellUsAbout { get; set; }

        public string Name { get; set; }

        public string EmailAddress { get; set; }

        public string TelephoneNumber { get; set; }

        public string Enquiry { get; set; }

        public string CustomerReferenceNumber { get; set; }

        public string StreetAndNumber { get; set; }

        public string PostCode { get; set; }

        public bool IsValid { get { return true; } }

        public EnquiryViewModel()
        {
        }
    }
}
