/*
 * Describes a query for a list of sales. It holds paging through RowCount and PacketCount, filters
 * such as invoice, receipt, tender type, dates, card number and amount, and the caller's merchant
 * and user identity. Nothing is validated or defaulted beyond the language defaults. UserId is a
 * string while ParentUserId is an int.
 */
namespace MobileApp.Model
{
    public class CashSaleRequest
    {
        public int RowCount { get; set; }
        public int PacketCount { get; set; }
        public string InvoiceNumber { get; set; }
        public string ReceiptNumber { get; set; }
        public string TenderType { get; set; }
        public string IssueDate { get; set; }
        public string ConvertedIssueDate { get; set; }
        public string TimeZone { get; set; }
        public string CardNumber { get; set; }
        public double Amount { get; set; }
        public int FilterBy { get; set; }
        public string FilterValue { get; set; }
        public string MerchantId { get; set; }
        public bool IsSubUser { get; set; }
        public string LoggedInUserName { get; set; }
        public string UserId { get; set; }
        public bool IsSplitPayment { get; set; }
        public string ReceiptURL { get; set; }
        public string EndDate { get; set; }
        public int ParentUserId { get; set; }
    }
}
