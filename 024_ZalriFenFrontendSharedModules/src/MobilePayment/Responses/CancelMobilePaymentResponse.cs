/*
 * Cancel reply: a CancelMobilePaymentResult code from the base response plus a message model.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums.Results;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses
{
    public class CancelMobilePaymentResponse : ResponseBase<CancelMobilePaymentResult>
    {
        public MessageModel Message { get; set; }
    }
}
