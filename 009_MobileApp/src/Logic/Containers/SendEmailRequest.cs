/*
 * Holds the application id, recipient address, subject and body of an email.
 */
namespace MobileApp.Logic.Containers
{
    public class SendEmailRequest
    {
        public int ApplicationId { get; set; }
        public string ReceiverEmail { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }
}
