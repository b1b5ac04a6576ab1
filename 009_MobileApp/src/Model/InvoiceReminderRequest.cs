/*
 * Carries a request to send a reminder for one invoice, with the message text, the channel in
 * SendVia, the parent user id and the country code and number to use for phone delivery.
 */
namespace MobileApp.Model
{
    public class InvoiceReminderRequest
    {
        public string InvoiceNumber { get; set; }
        public string LoggedInUserName { get; set; }
        public string SendReminderMessage { get; set; }
        public string AppName { get; set; }
        public string SendVia { get; set; }
        /// <summary>
        /// ParentUserId is a plain int and defaults to 0 when not set.
        /// </summary>
        public int ParentUserId { get; set; }
        public string CountryCodeKeyValue { get; set; }
        public string WhatsappNumber { get; set; }
    }
}
