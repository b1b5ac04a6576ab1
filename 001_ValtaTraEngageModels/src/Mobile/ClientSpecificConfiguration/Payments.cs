/*
 * Groups per-provider payment settings for the mobile app, with one object per provider, each
 * holding only the URLs that provider's client flow uses.
 */
namespace ValtaTra.Engage.Models.Mobile.ClientSpecificConfiguration
{
    public class Payments
    {
        public ZensariaPaymentsConfiguration Zensaria { get; set; }
        public RENREBEXPaymentsConfiguation RENREBEX { get; set; }
    }

    public class ZensariaPaymentsConfiguration
    {
        public string ActionUrl { get; set; }
        public string RsaUrl { get; set; }
    }

    public class RENREBEXPaymentsConfiguation
    {
        public string MobileHandlerUrl { get; set; }
    }
}
