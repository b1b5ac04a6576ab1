/*
 * Final-bill calculation that adds no-action-period and direct-debit-plan flags to the base
 * result.
 */
namespace CYVETO.Api.PublicInterface.Models.HomeMove
{
    public class FinalBillCalculationResponse : BillCalculationResponse
    {
        public bool InNoActionPeriod { get; set; }

        public bool HasDDpaymentPlan { get; set; }
    }
}
