/*
 * Wraps a service reply with status text and returns the saved count in the same type as the
 * request.
 */
namespace MobileApp.Model.CashTrackingModel
{
    public class AddCashRegisterResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public AddCashRegisterRequest ResponseData { get; set; }
    }
}
