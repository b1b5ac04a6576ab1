/*
 * Polling request that names one payment by hashed id and says which polling action's data the
 * caller wants back.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Requests
{
    public class GetDataMobilePaymentRequest : RequestBase
    {
        public string PaymentHashedId { get; set; }

        public MobilePaymentPollingAction PollingAction { get; set; }
    }
}
