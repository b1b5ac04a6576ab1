/*
 * Pairs a shipping contact with a token object to form one Apple Pay device request.
 */
namespace MobileApp.PayeezyModel
{
    public class ApplePayDeviceRequest
    {
        public shippingContact shippingContact { get; set; }
        public token token { get; set; }
        
    }
}
