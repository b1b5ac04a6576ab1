// Stand-in for the Xamarin.Firebase.Messaging binding: FirebaseMessagingService, RemoteMessage and the device's
// registration token.
using System.Collections.Generic;
using Android.App;

namespace Firebase.Messaging
{
    /// <summary>
    /// Imitates the messaging service's override points, a shared messaging object whose token task
    /// is built from the instance id's token, and a message carrying data, sender, id and an
    /// optional notification.
    /// </summary>
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
        public virtual void OnNewToken(string token) { }
        public virtual void OnDeletedMessages() { }
    }

    public sealed class FirebaseMessaging : Java.Lang.Object
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        // The device's registration token, its instance id's (FCM is not reached).
        public Android.Gms.Tasks.Task GetToken() => Android.Gms.Tasks.Task.FromResult(new Java.Lang.String(Firebase.Iid.FirebaseInstanceId.Instance.Token));
    }

    public sealed class RemoteMessage : Java.Lang.Object
    {
        readonly Notification notification;

        public RemoteMessage(IDictionary<string, string> data, Notification notification = null)
        {
            Data = data ?? new Dictionary<string, string>();
            this.notification = notification;
        }

        public IDictionary<string, string> Data { get; }
        public string From { get; set; }
        public string MessageId { get; set; }
        public Notification GetNotification() => notification;

        public sealed class Notification : Java.Lang.Object
        {
            public Notification(string title, string body) { Title = title; Body = body; }
            public string Title { get; }
            public string Body { get; }
        }
    }
}
