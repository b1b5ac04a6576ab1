/*
 * Transfer model for international payments: fixes TransferType to International and adds a
 * currency ISO code, a costs type and a reason.
 */
using ZalriFen.Frontend.Shared.Modules.Transfers.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Transfers.Models
{
    public class TransferInternationalModel : BaseTransferModel
    {
        public override TransferType TransferType => TransferType.International;

        public string CurrencyIso { get; set; }

        public TransferInternationalCostsType CostsType { get; set; }
        public string Reason { get; set; }
    }
}
