/*
 * Starts a mobile payment for a UserId with a chosen MobilePaymentFlow; it derives from
 * RequestBase, not from a sign base.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Requests
{
    public class StartMobilePaymentRequest : RequestBase
    {
        public string UserId { get; set; }
        public MobilePaymentFlow PaymentFlow { get; set; }
    }
}
