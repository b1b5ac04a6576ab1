/*
 * Returns the instant payment limit, a temporary limit with a nullable end date, and a flag for
 * showing the temporary limit; code and message come from ResponseWithMessageBase.
 */
using System;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.InstantPayment
{
    public class GetInstantPaymentLimitsResponse : ResponseWithMessageBase<GeneralResultCode>
    {
        public decimal InstantPaymentLimit { get; set; }

        public decimal TemporaryInstantPaymentLimit { get; set; }

        public DateTime? TemporaryInstantPaymentLimitEndDate { get; set; }

        public bool IsTemporaryInstantPaymentLimitVisible { get; set; }
    }
}
