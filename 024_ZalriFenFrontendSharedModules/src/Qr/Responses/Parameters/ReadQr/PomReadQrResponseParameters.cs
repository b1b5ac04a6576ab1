/*
 * Read-QR parameters subtype that carries a deep link string and a further-information URL string.
 */
namespace ZalriFen.Frontend.Shared.Modules.Qr.Responses.Parameters.ReadQr
{
    public class PomReadQrResponseParameters: ReadQrResponseParametersBase
    {
        public string PomDeepLink { get; set; }
        public string UrlMoreInfoPom { get; set; }
    }
}
