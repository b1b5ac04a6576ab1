/*
 * Lists transaction states, Active = 0 and Deleted = 1, each tagged with CopyTo for
 * PaymentFileTransactionStatus and PaymentFileInfoTransactionStatus.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums
{
    public enum PaymentFileTransactionStatus
    {
        [CopyTo("PaymentFileTransactionStatus"), CopyTo("PaymentFileInfoTransactionStatus")]
        Active,

        [CopyTo("PaymentFileTransactionStatus"), CopyTo("PaymentFileInfoTransactionStatus")]
        Deleted
    }
}
