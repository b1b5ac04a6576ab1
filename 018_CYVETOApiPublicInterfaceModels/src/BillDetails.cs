/*
 * Summarises one bill: its property, bill, meter and document references, the bill date, the
 * From–To period it covers, and the totals due and adjusted.
 */
using System;

namespace CYVETO.Api.PublicInterface.Models
{
    public class BillDetails
    {
        public string PropertyReference { get; set; }
        public string BillReference { get; set; }
        public string MeterReference { get; set; }
        public DateTime BillDate { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public string DocumentReference { get; set; }
        public decimal TotalAmountDue { get; set; }
        public decimal TotalAmountAdjusted { get; set; }
    }
}
