/*
 * Extends the single payment model with an execution rule, a frequency and a start and end date
 * for recurring payments.
 */
using System;
using ZalriFen.Frontend.Shared.Modules.XS2A.Enums;

namespace ZalriFen.Frontend.Shared.Modules.XS2A.Models
{
    public class XS2APeriodicPaymentModel : XS2APaymentModel
    {
        public XS2APaymentExecutionRule PaymentExecutionRule { get; set; }
        public XS2APaymentFrequency PaymentFrequency { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
