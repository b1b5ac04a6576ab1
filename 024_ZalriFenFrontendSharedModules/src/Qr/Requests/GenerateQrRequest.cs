/*
 * Request with the same single QrEpcGenerationModel property as GenerateQrCodeRequest.
 */
using ZalriFen.Frontend.Shared.Modules.Qr.Models;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Qr.Requests
{
    public class GenerateQrRequest : RequestBase
    {
        public QrEpcGenerationModel QrGeneration { get; set; }
    }
}
