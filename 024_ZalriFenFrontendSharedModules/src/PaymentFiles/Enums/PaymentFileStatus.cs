/*
 * Lists payment file statuses, each tagged with CopyTo for PaymentFileStatus and
 * PaymentFileInfoStatus, and numbered implicitly from Import = 0 to TestPhase = 11.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums
{
    public enum PaymentFileStatus
    {
        /// <summary>
        /// Import = 0 is also the default, so an unassigned status reads as Import rather than as
        /// any unknown state.
        /// </summary>
        [CopyTo("PaymentFileStatus"), CopyTo("PaymentFileInfoStatus")]
        Import,

        [CopyTo("PaymentFileStatus"), CopyTo("PaymentFileInfoStatus")]
        ImportError,

        [CopyTo("PaymentFileStatus"), CopyTo("PaymentFileInfoStatus")]
        Input,

        /// <summary>
        /// The signing states run Unsigned = 3, SignedInsufficient = 4 and SignedSufficient = 5,
        /// followed by ReadyToProcess = 6.
        /// </summary>
        [CopyTo("PaymentFileStatus"), CopyTo("PaymentFileInfoStatus")]
        Unsigned,

        [CopyTo("PaymentFileStatus"), CopyTo("PaymentFileInfoStatus")]
        SignedInsufficient,

        [CopyTo("PaymentFileStatus"), CopyTo("PaymentFileInfoStatus")]
        SignedSufficient,

        [CopyTo("PaymentFileStatus"), CopyTo("PaymentFileInfoStatus")]
        ReadyToProcess,

        [CopyTo("PaymentFileStatus"), CopyTo("PaymentFileInfoStatus")]
        Processed,

        [CopyTo("PaymentFileStatus"), CopyTo("PaymentFileInfoStatus")]
        ProcessingError,

        [CopyTo("PaymentFileStatus"), CopyTo("PaymentFileInfoStatus")]
        Cancelled,

        [CopyTo("PaymentFileStatus"), CopyTo("PaymentFileInfoStatus")]
        WaitForPayingInSlip,

        [CopyTo("PaymentFileStatus"), CopyTo("PaymentFileInfoStatus")]
        TestPhase
    }
}
