/*
 * Status-and-message envelope carrying a DiscountDetails record. Nothing is defaulted, so unset
 * fields read as null.
 */
namespace MobileApp.Model
{
    public class AddUpdateDiscountResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public DiscountDetails ResponseData { get; set; }
    }
}
