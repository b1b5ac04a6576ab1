/*
 * Asks for a refund of an invoice or receipt, by amount or otherwise, with optional card details
 * or a gift card code.
 */
namespace MobileApp.Model
{
    public class TransactionRefundRequest
    {
        public string LoggedInUserName { get; set; }
        public string InvoiceNumber { get; set; }
        public string ReceiptNumber { get; set; }
        public bool IsRefundByAmount { get; set; }
        public string AppName { get; set; }
        /// <summary>
        /// CardDetail stays null unless it is set.
        /// </summary>
        public CardDetails CardDetail { get; set; }
        public string GiftCardQRCode { get; set; }
        public string DeviceType { get; set; }
        public int ParentUserId { get; set; }
        public bool IsRetail { get; set; }
        public int SubUserId { get; set; }
    }
}
