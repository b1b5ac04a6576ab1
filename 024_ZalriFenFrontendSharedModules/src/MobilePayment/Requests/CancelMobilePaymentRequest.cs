/*
 * Cancel request holding nothing but the hashed id of one mobile payment.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Requests
{
    public class CancelMobilePaymentRequest : RequestBase
    {
        public string PaymentHashedId { get; set; }
    }
}
