/*
 * Receives Firebase Cloud Messaging events and forwards them to NotificationHook. A message's text
 * comes from its notification body or, when it has no notification part, from the message data
 * entry; item id and options come from data entries. Messages with empty text are dropped. A new
 * registration token is logged and passed to NotificationHook.OnRegistered.
 */
using Firebase.Messaging;
using MobileApp.Platforms.Android.Hooks;

namespace MobileApp.Platforms.Android.Notifications;

[global::Android.App.Service(Exported = true)]
[global::Android.App.IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
public class MyFirebaseMessagingService : FirebaseMessagingService
{
    public override void OnMessageReceived(RemoteMessage message)
    {
        var rawMessage = string.Empty;
        string? newsId = null;
        string? options = null;
        var fcmNotification = message.GetNotification();
        // A notification body takes precedence over a data message entry; when both are present
        // the data one is ignored.
        if (fcmNotification != null)
        {
            rawMessage = fcmNotification.Body;
        }
        else if ((message.Data != null) && (message.Data.ContainsKey(IntentExtrasKeys.RemoteNotificationMessage)))
        {
            rawMessage = message.Data[IntentExtrasKeys.RemoteNotificationMessage];
        }

        if (message.Data != null)
        {
            if (message.Data.ContainsKey(IntentExtrasKeys.RemoteNotificationItemId))
            {
                newsId = message.Data[IntentExtrasKeys.RemoteNotificationItemId];
            }

            if (message.Data.ContainsKey(IntentExtrasKeys.RemoteNotificationOption))
            {
                options = message.Data[IntentExtrasKeys.RemoteNotificationOption];
            }
        }

        if (!string.IsNullOrEmpty(rawMessage))
        {
            NotificationHook.OnMessageReceived(rawMessage, newsId, options);
        }
    }

    public override void OnNewToken(string token)
    {
        base.OnNewToken(token);

        DeviceHook.LogInfoStatic($"MyFirebaseIIDService:SendRegistrationToServer#{token}");

        NotificationHook.OnRegistered(token);
    }
}
