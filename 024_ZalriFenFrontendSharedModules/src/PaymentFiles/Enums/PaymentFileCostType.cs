/*
 * Lists who bears payment costs, each value tagged with CopyTo for PaymentFileCostType and
 * PaymentFileInfoCostType; Shared = 0 is the default.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums
{
    public enum PaymentFileCostType
    {
        [CopyTo("PaymentFileCostType"), CopyTo("PaymentFileInfoCostType")]
        Shared,

        [CopyTo("PaymentFileCostType"), CopyTo("PaymentFileInfoCostType")]
        CostCreditor,

        [CopyTo("PaymentFileCostType"), CopyTo("PaymentFileInfoCostType")]
        CostDebtor
    }
}
