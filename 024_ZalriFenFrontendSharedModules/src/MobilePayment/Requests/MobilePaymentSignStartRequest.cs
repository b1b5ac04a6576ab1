/*
 * Shared SCA sign-start request, extended with the payment's hashed id and the selected card's
 * hashed id.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Requests
{
    public class MobilePaymentSignStartRequest : ScaSignStartRequestBase
    {
        public string PaymentHashedId { get; set; }

        public string SelectedCardHashedId { get; set; }
    }
}
