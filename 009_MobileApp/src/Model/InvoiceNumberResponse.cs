/*
 * Reply to an invoice-number query: status fields, the number, whether it already exists, and the
 * logged-in user name.
 */
namespace MobileApp.Model
{
    public class InvoiceNumberResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// IsExists is a plain bool, so a reply that omits it reads as false.
        /// </summary>
        public bool IsExists { get; set; }
        public string LoggedInUserName { get; set; }
    }
}
