/*
 * Carries a single invoice number for a lookup request.
 */
namespace MobileApp.Model
{
    public class InvoiceNumberRequest
    {
        public string InvoiceNumber { get; set; }
    }
}
