/*
 * Lists validation message levels, tagged with CopyTo for PaymentFileValidationType and
 * PaymentFileInfoValidationType; Error = 0 is the default of an unset value.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums
{
    public enum PaymentFileValidationType
    {
        [CopyTo("PaymentFileValidationType"), CopyTo("PaymentFileInfoValidationType")]
        Error,

        [CopyTo("PaymentFileValidationType"), CopyTo("PaymentFileInfoValidationType")]
        Warning,

        [CopyTo("PaymentFileValidationType"), CopyTo("PaymentFileInfoValidationType")]
        Info
    }
}
