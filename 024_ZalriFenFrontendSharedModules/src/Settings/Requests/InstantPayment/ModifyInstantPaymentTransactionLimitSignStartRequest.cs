/*
 * This is the start step of signing that transaction limit change, and it carries the requested
 * limit again as a decimal.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.InstantPayment
{
    public class ModifyInstantPaymentTransactionLimitSignStartRequest : ScaSignStartRequestBase
    {
        public decimal RequestedInstantPaymentTransactionLimit { get; set; }
    }
}
