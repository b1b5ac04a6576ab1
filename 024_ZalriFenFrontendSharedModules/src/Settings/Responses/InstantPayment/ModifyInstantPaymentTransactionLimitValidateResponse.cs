/*
 * Validation response for changing the instant payment transaction limit. It offers a list of
 * adjustable limit values, a minimum and a maximum bound as decimals, and a message, on top of the
 * non-generic ResponseBase.
 */
using System.Collections.Generic;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.InstantPayment
{
    public class ModifyInstantPaymentTransactionLimitValidateResponse : ResponseBase
    {
        public List<decimal> AdjustableInstantPaymentTransactionLimits { get; set; }
        public decimal MinInstantPaymentTransactionLimit { get; set; }
        public decimal MaxInstantPaymentTransactionLimit { get; set; }

        public MessageModel Message { get; set; }
    }
}
