/*
 * Response for disabling instant payment, carrying an UpdateInstantPaymentResult through
 * ResponseBase plus a message model.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Settings.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.InstantPayment
{
    public class DisableInstantPaymentResponse : ResponseBase<UpdateInstantPaymentResult>
    {
        public MessageModel Message { get; set; }
    }
}
