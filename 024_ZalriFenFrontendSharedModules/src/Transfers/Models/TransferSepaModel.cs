/*
 * SEPA transfer model adding no fields; only fixes TransferType to Sepa.
 */
using ZalriFen.Frontend.Shared.Modules.Transfers.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Transfers.Models
{
    public class TransferSepaModel : BaseTransferModel
    {
        public override TransferType TransferType => TransferType.Sepa;
    }
}
