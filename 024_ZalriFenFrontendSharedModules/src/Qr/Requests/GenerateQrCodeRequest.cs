/*
 * Request that wraps one QrEpcGenerationModel holding an amount, an account number and a
 * statement.
 */
using ZalriFen.Frontend.Shared.Modules.Qr.Models;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Qr.Requests
{
    public class GenerateQrCodeRequest : RequestBase
    {
        public QrEpcGenerationModel QrGeneration { get; set; }
    }
}
