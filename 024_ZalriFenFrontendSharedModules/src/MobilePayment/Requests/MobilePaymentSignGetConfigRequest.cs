/*
 * Shared SCA get-config request, extended with the hashed id of the payment being signed.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Requests
{
    public class MobilePaymentSignGetConfigRequest : ScaSignGetConfigRequestBase
    {
        public string PaymentHashedId { get; set; }
    }
}
