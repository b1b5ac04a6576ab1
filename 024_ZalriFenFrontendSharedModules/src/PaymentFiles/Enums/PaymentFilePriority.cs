/*
 * Lists payment file priorities, each tagged with CopyTo for PaymentFilePriority and
 * PaymentFileInfoPriority.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums
{
    public enum PaymentFilePriority
    {
        /// <summary>
        /// None = 0 is the default, so an unset priority is neither Normal = 1 nor High = 2.
        /// </summary>
        [CopyTo("PaymentFilePriority"), CopyTo("PaymentFileInfoPriority")]
        None,

        /// <summary>
        /// Standard
        /// </summary>
        [CopyTo("PaymentFilePriority"), CopyTo("PaymentFileInfoPriority")]
        Normal,

        /// <summary>
        /// High
        /// </summary>
        [CopyTo("PaymentFilePriority"), CopyTo("PaymentFileInfoPriority")]
        High
    }
}
