/*
 * Lists the signing states of a payment file, each tagged with CopyTo for PaymentFileSigningStatus
 * and PaymentFileInfoSigningStatus.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums
{
    public enum PaymentFileSigningStatus
    {
        /// <summary>
        /// Implicit values run from NotApplicable = 0 to FullySigned = 4, so reordering members
        /// changes these numbers.
        /// </summary>
        [CopyTo("PaymentFileSigningStatus"), CopyTo("PaymentFileInfoSigningStatus")]
        NotApplicable,

        [CopyTo("PaymentFileSigningStatus"), CopyTo("PaymentFileInfoSigningStatus")]
        CannotSign,

        [CopyTo("PaymentFileSigningStatus"), CopyTo("PaymentFileInfoSigningStatus")]
        CanSign,

        [CopyTo("PaymentFileSigningStatus"), CopyTo("PaymentFileInfoSigningStatus")]
        HasSigned,

        [CopyTo("PaymentFileSigningStatus"), CopyTo("PaymentFileInfoSigningStatus")]
        FullySigned
    }
}
