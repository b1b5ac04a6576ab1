/*
 * Response that gives a QrType and parameters typed as the abstract base. To reach the fields,
 * callers cast ResponseParameters to the concrete subtype.
 */
using ZalriFen.Frontend.Shared.Modules.Qr.Models;
using ZalriFen.Frontend.Shared.Modules.Qr.Responses.Parameters.ReadQr;
using ZalriFen.Frontend.Shared.Modules.Qr.Enums;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Qr.Responses
{
    public class ReadQrCodeResponse : ResponseBase<GeneralResultCode>
    {
        public QrType QrType { get; set; }
        public ReadQrResponseParametersBase ResponseParameters { get; set; }
        public MessageModel Message { get; set; }
    }
}
