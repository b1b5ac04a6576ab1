/*
 * This is the get-config step of signing an instant payment transaction limit change, and it
 * carries the requested limit as a decimal.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.InstantPayment
{
    public class ModifyInstantPaymentTransactionLimitSignGetConfigRequest : ScaSignGetConfigRequestBase
    {
        public decimal RequestedInstantPaymentTransactionLimit { get; set; }
    }
}
