/*
 * Carries one recurring invoice schedule as plain settable values; RepeatCount is nullable here,
 * so a missing count stays null rather than reading as 0.
 */
namespace MobileApp.Model
{
    public class RecurringScheduleDetail
    {
        public string Start { get; set; }
        public int? RepeatCount { get; set; }
        public string RepeatType { get; set; }
        public string EndType { get; set; }
        public string EndValue { get; set; }
        public int EachInvoiceDue { get; set; }
        public bool IsAutoPayment { get; set; }
        public bool IsActive { get; set; }
        public bool IsDelete { get; set; }
    }
}
