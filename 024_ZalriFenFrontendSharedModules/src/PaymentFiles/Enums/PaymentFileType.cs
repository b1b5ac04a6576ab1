/*
 * Lists file types, Transfers = 0 and DirectDebits = 1, tagged with CopyTo for PaymentFileType and
 * PaymentFileInfoType.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums
{
    public enum PaymentFileType
    {
        [CopyTo("PaymentFileType"), CopyTo("PaymentFileInfoType")]
        Transfers,

        [CopyTo("PaymentFileType"), CopyTo("PaymentFileInfoType")]
        DirectDebits
    }
}
