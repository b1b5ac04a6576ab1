/*
 * Carries a chosen payment plan, its quote, the schedule and the instalment count to the
 * declaration rules.
 */
using CYVETO.Api.PublicInterface.Models;

namespace MobileApp.Shared.ViewModels
{
    public class InstalmentsRequest : IInstalmentsRequest
    {
        public int Instalments { get; set; }
        public AvailablePaymentPlan Plan { get; set; }
        public PaymentPlanQuote Details { get; set; }
        public Schedule Schedule { get; set; }
    }
}
