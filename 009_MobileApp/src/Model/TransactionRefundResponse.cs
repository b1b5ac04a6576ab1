/*
 * A plain status reply; unlike most response classes, its strings can be null.
 */
namespace MobileApp.Model
{
    public class TransactionRefundResponse
    {
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public string Message { get; set; }
    }
}
