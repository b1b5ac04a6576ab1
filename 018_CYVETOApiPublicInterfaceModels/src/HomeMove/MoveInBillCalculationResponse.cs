/*
 * Move-in bill calculation that adds an optional annual amount and a direct-debit estimate.
 */
namespace CYVETO.Api.PublicInterface.Models.HomeMove
{
    public class MoveInBillCalculationResponse : BillCalculationResponse
    {
        public decimal? AnnualAmount { get; set; }

        public int DirectDebitEstimate { get; set; }
    }
}
