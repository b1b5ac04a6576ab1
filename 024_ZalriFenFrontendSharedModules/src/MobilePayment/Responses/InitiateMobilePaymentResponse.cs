/*
 * Returns a payment hashed id, the same kind of key that the GetData, sign and cancel requests
 * carry as PaymentHashedId.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums.Results;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses
{
    public class InitiateMobilePaymentResponse : ResponseBase<InitiateMobilePaymentResult>
    {
        public string PaymentHashedId { get; set; }
        public MessageModel Message { get; set; }
    }
}
