/*
 * Response with the same shape as GenerateQrCodeResponse: QR code bytes plus a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Qr.Responses
{
    public class GenerateQrResponse : ResponseBase<GeneralResultCode>
    {
        public byte[] QrCode { get; set; }
        public MessageModel Message { get; set; }
    }
}
