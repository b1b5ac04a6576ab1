/*
 * Response with a nullable opt-out flag whose initializer makes a new instance start as false
 * rather than null.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses
{
    public class GetPaymentFileConfigResponse : ResponseWithMessageBase<GeneralResultCode>
    {
        public bool? IsVerificationOfPayeeOptOut { get; set; } = false;
    }
}
