/*
 * Usage summary for a customer account, account and site. It holds per-day units and cost, the
 * last and next invoice details, the period and elapsed day counts, current and projected cost,
 * and message strings. Most values are kept as text.
 */
namespace ValtaTra.Engage.Models
{
    public class UsageSummary : BaseModel
    {
        public int CustAccountID { get; set; }
        public int AccountID { get; set; }
        public int SiteID { get; set; }

        public string UnitsPerDay { get; set; }
        public string CostPerDay { get; set; }
        public string LastInvoiceAmount { get; set; }
        public string LastInvoiceDate { get; set; }
        public string NextInvoiceDate { get; set; }

        public int PeriodDays { get; set; }
        public int CurrentDays { get; set; }
        public string UnitOfMeasure { get; set; }
        public string CurrentCost { get; set; }
        public string ProjectedCost { get; set; }
        public string UsageMessage { get; set; }
        public string WarningMessage { get; set; }
    }
}
