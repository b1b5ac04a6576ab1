/*
 * Read-QR parameters subtype that carries three strings: a deep link, a store URL and a
 * further-information URL.
 */
namespace ZalriFen.Frontend.Shared.Modules.Qr.Responses.Parameters.ReadQr
{
    public class PayconiqReadQrResponseParameters : ReadQrResponseParametersBase
    {
        public string PayconiqDeepLink { get; set; }
        public string PayconiqUrlStore { get; set; }
        public string UrlMoreInfoPayconiq { get; set; }
    }
}
