/*
 * Response envelope with status and message text wrapping a Customer; every field starts as null.
 */
namespace MobileApp.Model
{
    public class AddUpdateCustomerResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public Customer ResponseData { get; set; }
    }
}
