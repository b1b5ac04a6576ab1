/*
 * Plain data holder for an email request: application ID, receiver address, subject and body.
 */
namespace MobileApp.Logic
{
    public class SendEmailRequest
    {
        public int ApplicationId { get; set; }
        public string ReceiverEmail { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }
}
