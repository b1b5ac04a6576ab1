/*
 * Response that returns a QR code as raw bytes, with a GeneralResultCode result and a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Qr.Responses
{
    public class GenerateQrCodeResponse : ResponseBase<GeneralResultCode>
    {
        public byte[] QrCode { get; set; }
        public MessageModel Message { get; set; }
    }
}
