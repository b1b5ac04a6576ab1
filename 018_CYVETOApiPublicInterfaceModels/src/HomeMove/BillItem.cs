/*
 * One line of a calculated bill: amount, description, company, calculation text and whether it
 * appears on the bill.
 */
namespace CYVETO.Api.PublicInterface.Models.HomeMove
{
    public class BillItem
    {
        public decimal Amount { get; set; }

        public string Description { get; set; }

        public string Company { get; set; }

        public string CalculationDetail { get; set; }

        public bool IncludeOnBill { get; set; }
    }
}
