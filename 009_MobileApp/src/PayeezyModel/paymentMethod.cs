/*
 * Describes a payment method by its display name, network and type strings.
 */
namespace MobileApp.PayeezyModel
{
    public class paymentMethod
    {
        public string displayName { get; set; }
        public string network { get; set; }
        public string type { get; set; }
    }
}
