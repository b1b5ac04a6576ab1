/*
 * Describes a payment plan's name, description, frequency, type, swipe flag and payment method.
 * MaxInstalments and DayOfMonth are bytes, so each is limited to 0–255.
 */
using CYVETO.Api.PublicInterface.Models.Enums;

namespace CYVETO.Api.PublicInterface.Models
{
    public class PaymentPlan
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public Frequency Frequency { get; set; }
        public PlanType Type { get; set; }
        public bool IsSwipePlan { get; set; }
        public byte MaxInstalments { get; set; }
        public byte DayOfMonth { get; set; }
        public string PaymentMethod { get; set; }
    }


}
