/*
 * Carries only the boolean verification-of-payee opt-out flag; no other field is sent.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests
{
    public class UpdatePaymentFileIsVerificationOfPayeeOptOutRequest : RequestBase
    {
        public bool IsVerificationOfPayeeOptOut { get; set; }
    }
}
