/*
 * Lists the kinds of subset within a payment file, each tagged with CopyTo for
 * PaymentFileSubsetType and PaymentFileInfoSubsetType, numbered implicitly from Transfers = 0 to
 * DirectDebit = 4.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums
{
    /// <summary>
    /// Soort
    /// </summary>
    public enum PaymentFileSubsetType
    {
        /// <summary>
        /// Overschrijvingen
        /// </summary>
        [CopyTo("PaymentFileSubsetType"), CopyTo("PaymentFileInfoSubsetType")]
        Transfers,

        /// <summary>
        /// Internationale overschrijvingen
        /// </summary>
        [CopyTo("PaymentFileSubsetType"), CopyTo("PaymentFileInfoSubsetType")]
        TransfersInternational,

        /// <summary>
        /// SEPA overschrijvingen
        /// </summary>
        [CopyTo("PaymentFileSubsetType"), CopyTo("PaymentFileInfoSubsetType")]
        TransfersSepa,

        /// <summary>
        /// CircularCheck is the only value here without a summary; it is 3, and DirectDebit after
        /// it is 4.
        /// </summary>
        [CopyTo("PaymentFileSubsetType"), CopyTo("PaymentFileInfoSubsetType")]
        CircularCheck,

        /// <summary>
        /// Domiciliëringen
        /// </summary>
        [CopyTo("PaymentFileSubsetType"), CopyTo("PaymentFileInfoSubsetType")]
        DirectDebit
    }
}
