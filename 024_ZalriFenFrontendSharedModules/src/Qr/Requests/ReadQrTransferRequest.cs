/*
 * Request that carries one QR code string, shaped the same as ReadQrCodeRequest.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Qr.Requests
{
    public class ReadQrTransferRequest : RequestBase
    {
        public string QrCode { get; set; }
    }
}
