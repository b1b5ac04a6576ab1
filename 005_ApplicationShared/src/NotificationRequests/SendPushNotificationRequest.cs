/*
 * Describes a push notification to send: an action, a silent flag, target tags, and the visible
 * body, title and sound.
 */
namespace Application.Shared.NotificationRequests
{
    public class SendPushNotificationRequest
    {
        public string Action { get; set; }
        public bool Silent { get; set; }

        /// <summary>
        /// Starts as an empty array, so a default-built request has no tags instead of null. The
        /// full constructor stores whatever array it receives, null included.
        /// </summary>
        public string[] Tags { get; set; } = new string[] { };

        public string Body { get; set; }
        public string Title { get; set; }
        public string Sound { get; set; }

        public SendPushNotificationRequest()
        {
        }

        public SendPushNotificationRequest(string action, bool silent, string[] tags, string body, string title, string sound)
        {
            Action = action;
            Silent = silent;
            Tags = tags;
            Body = body;
            Title = title;
            Sound = sound;
        }
    }
}
