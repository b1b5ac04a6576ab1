/*
 * Carries dashboard totals: transaction count, average transaction and total sale amount, held as
 * an int and two doubles.
 */
using System.Web;

namespace MobileApp.Model
{
    public class TotalSaleTransactionDashboardResponse
    {
        public int TotalTransactionCount { get; set; }
        public double AverageTransaction { get; set; }
        public double TotalSaleAmount { get; set; }
    }
}
