/*
 * Request for a real-time notification that carries a key, text, a type id and a user email. The
 * constructor stores all four exactly as given.
 */
namespace Application.Shared.RealTimeNotificationRequests
{
    public class CreateRealTimeNotificationRequest
    {
        public string Key { get; set; }
        public string Text { get; set; }
        public string TypeId { get; set; }
        public string UserEmail { get; set; }

        public CreateRealTimeNotificationRequest()
        {
        }

        public CreateRealTimeNotificationRequest(string key, string text, string typeId, string userEmail)
        {
            Key = key;
            Text = text;
            TypeId = typeId;
            UserEmail = userEmail;
        }
    }
}
