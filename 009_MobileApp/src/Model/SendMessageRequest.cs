/*
 * Bundles a message to send for an invoice, with invoice detail, an optional email request, mobile
 * number, invoice link, encoded invoice and receipt numbers, language and user id.
 */
namespace MobileApp.Model
{
    public class SendMessageRequest
    {
        public InvoiceDetailsRequest invoiceDetail { get; set; }
        public string message { get; set; }
        public string MobileNumber { get; set; }
        public string URLMobileInvoice { get; set; }
        public EmailRequest email { get; set; }
        public string encodedInvoiceNumber { get; set; }
        public string encodedReceiptNumber { get; set; }
        public string language { get; set; }
        public int userId { get; set; }
    }
}
