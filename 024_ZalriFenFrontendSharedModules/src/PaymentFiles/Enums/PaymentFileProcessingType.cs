/*
 * Lists processing types tagged with CopyTo for PaymentFileProcessingType and
 * PaymentFileInfoProcessingType: None = 0, Individual = 1 and Collective = 2.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums
{
    public enum PaymentFileProcessingType
    {
        [CopyTo("PaymentFileProcessingType"), CopyTo("PaymentFileInfoProcessingType")]
        None,

        [CopyTo("PaymentFileProcessingType"), CopyTo("PaymentFileInfoProcessingType")]
        Individual,

        [CopyTo("PaymentFileProcessingType"), CopyTo("PaymentFileInfoProcessingType")]
        Collective
    }
}
