/*
 * Wraps one invoice-detail reply: status code, status text and message strings, with the receipt
 * data in ResponseData.
 */
namespace MobileApp.Model
{
    public class InvoiceDetailResponse
    {
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public string Message { get; set; }
        public CashReceiptResponse ResponseData { get; set; }
    }
}
