/*
 * Asks to validate an instant payment transaction limit change; the modified limit may be null.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.InstantPayment
{
    public class ModifyInstantPaymentTransactionLimitValidateRequest : RequestBase
    {
        public decimal? ModifiedInstantPaymentTransactionLimit { get; set; }
    }
}
