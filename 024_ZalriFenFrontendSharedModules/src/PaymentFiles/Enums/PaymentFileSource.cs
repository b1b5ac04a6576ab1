/*
 * Lists where a payment file came from, tagged with CopyTo for PaymentFileSource and
 * PaymentFileInfoSource; Unknown = 0 is the default of an unset value.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums
{
    public enum PaymentFileSource
    {
        [CopyTo("PaymentFileSource"), CopyTo("PaymentFileInfoSource")]
        Unknown,

        [CopyTo("PaymentFileSource"), CopyTo("PaymentFileInfoSource")]
        OfpInput,

        [CopyTo("PaymentFileSource"), CopyTo("PaymentFileInfoSource")]
        OfpImport,

        [CopyTo("PaymentFileSource"), CopyTo("PaymentFileInfoSource")]
        EdiImport
    }
}
