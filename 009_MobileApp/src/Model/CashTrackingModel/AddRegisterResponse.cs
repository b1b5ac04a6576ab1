/*
 * Wraps a service reply about a register, with status text and the register data as a
 * CTRegisterResponse.
 */
namespace MobileApp.Model.CashTrackingModel
{
    public class AddRegisterResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public CTRegisterResponse ResponseData { get; set; }
    }
}
