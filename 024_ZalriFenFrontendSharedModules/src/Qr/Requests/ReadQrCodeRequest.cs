/*
 * Request that carries one QR code as a single string.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Qr.Requests
{
    public class ReadQrCodeRequest : RequestBase
    {
        public string QrCode { get; set; }
    }
}
