/*
 * Lists circular check layouts, each tagged with CopyTo for PaymentFileCircularCheckLayout and
 * PaymentFileInfoCircularCheckLayout.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums
{
    public enum PaymentFileCircularCheckLayout
    {
        /// <summary>
        /// NotApplicable = 0 and NotDefined = 1 are separate values, so a test for one does not
        /// match the other.
        /// </summary>
        [CopyTo("PaymentFileCircularCheckLayout"), CopyTo("PaymentFileInfoCircularCheckLayout")]
        NotApplicable,

        [CopyTo("PaymentFileCircularCheckLayout"), CopyTo("PaymentFileInfoCircularCheckLayout")]
        NotDefined,

        [CopyTo("PaymentFileCircularCheckLayout"), CopyTo("PaymentFileInfoCircularCheckLayout")]
        PayoutToAddressee
    }
}
