/*
 * Flat response for a QR code that was read. It holds a QrType, a SEPA transfer model, link
 * strings for two QR kinds and a message. ReadQrCodeResponse holds typed parameter objects
 * instead.
 */
using ZalriFen.Frontend.Shared.Modules.Qr.Models;
using ZalriFen.Frontend.Shared.Modules.Qr.Enums;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Qr.Responses
{
    public class ReadQrTransferResponse : ResponseBase<GeneralResultCode>
    {
        public QrType QrType { get; set; }
        public QrTransferSepaModel QrTransferSepa { get; set; }

        public string PayconiqDeepLink { get; set; }
        public string PayconiqUrlStore { get; set; }
        public string UrlMoreInfoPayconiq { get; set; }

        public string PomDeepLink { get; set; }

        public MessageModel Message { get; set; }
    }
}
