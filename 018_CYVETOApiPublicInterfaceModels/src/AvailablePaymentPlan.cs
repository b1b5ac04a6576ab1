/*
 * Describes a payment plan offered to a customer through IPlanDetails. It gives the plan type,
 * payment kind and frequency, a code and description, the instalment count, the day of month and
 * the instalments still remaining.
 */
using CYVETO.Api.PublicInterface.Interfaces;
using CYVETO.Api.PublicInterface.Models.Enums;

namespace CYVETO.Api.PublicInterface.Models
{   
    public class AvailablePaymentPlan : IPlanDetails
    {
        public PlanType Type { get; set; }
        public AvailablePlanPaymentType Payment { get; set; }
        public Frequency Frequency { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public int Instalments { get; set; }
        public int DayOfMonth { get; set; }
        public int InstalmentsRemaining { get; set; }
    }
}
