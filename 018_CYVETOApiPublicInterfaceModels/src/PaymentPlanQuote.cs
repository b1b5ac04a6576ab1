/*
 * Quotes a plan as a first amount with an optional first date, the following amount and the
 * instalment count.
 */
using System;

namespace CYVETO.Api.PublicInterface.Models
{
    public class PaymentPlanQuote
    {
        public decimal FirstAmount { get; set; }
        public DateTime? FirstDate { get; set; }
        public decimal NextAmount { get; set; }
        public int Instalments { get; set; }
    }
}
