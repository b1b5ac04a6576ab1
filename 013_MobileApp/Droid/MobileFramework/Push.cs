// The match-report head's in-house "MobileFramework" push bases (MobileFramework.Droid.Push), which no file of
// the tree holds, written from their callers in 013/src/Droid/FirebaseServices.cs and MainActivity.PushNotifiable.cs.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Firebase.Messaging;

namespace MobileFramework.Droid.Push
{
    /// <summary>Something that shows a push message itself instead of the status bar.</summary>
    public interface IPushNotifiable
    {
        void OnPushNotification(string title, string body, IDictionary<string, string> data);
    }

    /// <summary>An activity that shows push messages while it is open.</summary>
    public interface IPushNotifiableActivity : IPushNotifiable
    {
    }

    /// <summary>Keeps the device's push token as Firebase hands it out.</summary>
    public abstract class FirebaseRegistrationServiceBase : FirebaseMessagingService
    {
        private const string PreferencesName = "MobileFramework.Push";
        private const string TokenKey = "token";

        public static string GetToken(Context context) => context.GetSharedPreferences(PreferencesName, FileCreationMode.Private).GetString(TokenKey, null);

        public override void OnNewToken(string token)
        {
            base.OnNewToken(token);
            GetSharedPreferences(PreferencesName, FileCreationMode.Private).Edit().PutString(TokenKey, token).Apply();
        }
    }

    /// <summary>
    /// Hands a push message to the open activity when there is one, else posts a notification that opens the
    /// main activity.
    /// </summary>
    public abstract class FirebaseNotificationServiceBase : FirebaseMessagingService
    {
        private const string ChannelId = "default";
        private readonly Type _mainActivityType;

        protected FirebaseNotificationServiceBase(Type mainActivityType)
        {
            _mainActivityType = mainActivityType;
        }

        public abstract int GetSmallIcon { get; }

        public abstract IPushNotifiable NotifyToActivity { get; }

        public override void OnMessageReceived(RemoteMessage message)
        {
            string title = message.GetNotification()?.Title ?? (message.Data.TryGetValue("title", out var t) ? t : null);
            string body = message.GetNotification()?.Body ?? (message.Data.TryGetValue("body", out var b) ? b : null);

            IPushNotifiable target = NotifyToActivity;
            if (target != null)
            {
                target.OnPushNotification(title, body, message.Data);
                return;
            }

            var intent = new Intent(this, _mainActivityType);
            intent.AddFlags(ActivityFlags.ClearTop);
            foreach (var pair in message.Data)
            {
                intent.PutExtra(pair.Key, pair.Value);
            }

            var manager = (NotificationManager)GetSystemService(NotificationService);
            manager.CreateNotificationChannel(new NotificationChannel(ChannelId, "Notifications", NotificationImportance.Default));
            Notification notification = new Android.Support.V4.App.NotificationCompat.Builder(this, ChannelId)
                .SetSmallIcon(GetSmallIcon)
                .SetContentTitle(title)
                .SetContentText(body)
                .SetAutoCancel(true)
                .SetContentIntent(PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot | PendingIntentFlags.Immutable))
                .Build();
            manager.Notify(message.MessageId?.GetHashCode() ?? 0, notification);
        }
    }
}
