/*
 * Wraps a service reply for one cash record, returned in the same type used for the request.
 */
namespace MobileApp.Model.CashTrackingModel
{
    public class CashRecordResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public CashRecordRequest ResponseData { get; set; }
    }
}
