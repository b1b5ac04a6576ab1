/*
 * Read-QR parameters subtype that adds a whitelist flag and a whitelist payment URL string.
 */
namespace ZalriFen.Frontend.Shared.Modules.Qr.Responses.Parameters.ReadQr
{
    public class BancontactReadQrResponseParameters : ReadQrResponseParametersBase
    {
        public bool IsWhitelistPaymentUrl { get; set; }
        public string WhitelistPaymentUrl { get; set; }
    }
}
