/*
 * Holds one reminder setting; Days is an int defaulting to 0 and the four strings default to null.
 */
namespace MobileApp.Model
{
    public class Reminders
    {
        public int Days { get; set; }
        public string ReminderType { get; set; }
        public string Message { get; set; }
        public string Type { get; set; }
        public string SendInvoice { get; set; }
    }
}
