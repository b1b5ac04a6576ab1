/*
 * Describes an instalment request by its plan, its quote, its schedule and an instalment count.
 */
using CYVETO.Api.PublicInterface.Models;

namespace MobileApp.Shared.ViewModels
{
    public interface IInstalmentsRequest
    {
        int Instalments { get; set; }

        AvailablePaymentPlan Plan { get; set; }

        PaymentPlanQuote Details { get; set; }

        Schedule Schedule { get; set; }
    }
}
