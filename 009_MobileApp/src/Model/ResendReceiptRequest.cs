/*
 * Collects the values sent when a receipt is resent: invoice and receipt numbers, email, phone and
 * WhatsApp targets, delivery choice, picture and time zone, all as plain auto-properties. Strings
 * left unset are null and the two flags false, so receivers must handle null rather than empty.
 */
namespace MobileApp.Model
{
    public class ResendReceiptRequest
    {
        #region Public Properties
        public string InvoiceNumber { get; set; }
        public string EmailId { get; set; }
        public string PhoneNumber { get; set; }
        public string WhatsappNumber { get; set; }
        public string TenderType { get; set; }
        public string LoggedInUserName { get; set; }
        public string ReceiptNumber { get; set; }
        public string SendVia { get; set; }
        public string Picture { get; set; }
        public bool IsUpdate { get; set; }
        public string AppName { get; set; }
        public string CountryCode { get; set; }
        public string CountryCodeKeyValue { get; set; }
        public bool IsReviewGenerationEnable { get; set; }
        public int ParentUserId { get; set; }
        public string TimeZone { get; set; }

        #endregion
    }
}
