/*
 * Holds the same recurring-schedule fields as plain values, but RepeatCount is a non-nullable int,
 * so an unset count reads as 0 and cannot express absence.
 */
namespace MobileApp.Model
{
    public class RecurringSchedules
    {
        public string Start { get; set; }
        public int RepeatCount { get; set; }
        public string RepeatType { get; set; }
        public string EndType { get; set; }
        public string EndValue { get; set; }

        public int EachInvoiceDue { get; set; }

        public bool IsAutoPayment { get; set; }

        public bool IsActive { get; set; }

        public bool IsDelete { get; set; }

    }
}
