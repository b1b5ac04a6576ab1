/*
 * Lists statement types, tagged with CopyTo for PaymentFileStatementType and
 * PaymentFileInfoStatementType; Free = 0 is the default, so an unset value reads as Free.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums
{
    public enum PaymentFileStatementType
    {
        [CopyTo("PaymentFileStatementType"), CopyTo("PaymentFileInfoStatementType")]
        Free,

        [CopyTo("PaymentFileStatementType"), CopyTo("PaymentFileInfoStatementType")]
        StructuredBelgian,

        [CopyTo("PaymentFileStatementType"), CopyTo("PaymentFileInfoStatementType")]
        StructuredEuropean
    }
}
