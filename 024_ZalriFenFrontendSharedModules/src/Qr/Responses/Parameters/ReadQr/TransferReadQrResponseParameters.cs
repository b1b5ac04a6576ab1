/*
 * Read-QR parameters subtype that wraps a single SEPA transfer model.
 */
using ZalriFen.Frontend.Shared.Modules.Qr.Models;

namespace ZalriFen.Frontend.Shared.Modules.Qr.Responses.Parameters.ReadQr
{
    public class TransferReadQrResponseParameters : ReadQrResponseParametersBase
    {
        public QrTransferSepaModel QrTransferSepa { get; set; }
    }
}
