using System;
using System.Collections.Generic;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using MobileApp.Droid.Helpers;
using MobileApp.Logic.Platform.Hook;

namespace MobileApp.Droid.Hook
{
    /// <summary>
    /// Push and local notifications on Android: Firebase hands its token (OnRegistered) and messages
    /// (OnMessageReceived) to the hook the app holds; a local notification opens MainActivity with its
    /// message, as a beacon's content does.
    /// </summary>
    public class NotificationHook : INotificationHook
    {
        private const string ChannelId = "telmerixnotification";

        /// <summary>
        /// Android's device type, as the engine numbers devices for its server (ExternalApi: iOS 1, Android 2).
        /// </summary>
        private const int AndroidDeviceType = 2;

        /// <summary>
        /// The last token Firebase gave; handed again to each InitializeNotifications.
        /// </summary>
        private static string registrationToken;

        private static int nextNotificationId = 1000;

        private bool areEventsSet;

        /// <summary>
        /// A message that arrived before the app listened, held until AreEventsSet is set to true.
        /// </summary>
        public static Dictionary<string, string> LaunchOptionsToProcess { get; set; }

        public event EventHandler<RegisterEventArgs> Registered;

        public event EventHandler<MessageEventArgs> MessageReceived;

        public bool AreEventsSet
        {
            get
            {
                return areEventsSet;
            }

            set
            {
                areEventsSet = value;
                // Setting true replays and clears the held message.
                if (areEventsSet && LaunchOptionsToProcess != null)
                {
                    var held = LaunchOptionsToProcess;
                    LaunchOptionsToProcess = null;
                    OnMessageReceived(held["message"], held["newsId"], held["options"]);
                }
            }
        }

        /// <summary>
        /// The hook the app holds (its DependencyService instance), once Xamarin.Forms runs; the static
        /// callbacks route through it.
        /// </summary>
        private static NotificationHook Current => Xamarin.Forms.Forms.IsInitialized ? Xamarin.Forms.DependencyService.Get<INotificationHook>() as NotificationHook : null;

        public static void OnRegistered(string registrationId)
        {
            registrationToken = registrationId;
            var hook = Current;
            hook?.Registered?.Invoke(hook, new RegisterEventArgs(AndroidDeviceType, DeviceNameForNotificationRegistration(), registrationId));
        }

        public static void OnMessageReceived(string message, string newsId, string options)
        {
            var hook = Current;
            if (hook != null && hook.AreEventsSet && hook.MessageReceived != null)
            {
                hook.MessageReceived(hook, new MessageEventArgs(message, newsId, options));
            }
            else
            {
                // Only the latest message is kept.
                LaunchOptionsToProcess = new Dictionary<string, string> { { "message", message }, { "newsId", newsId }, { "options", options } };
            }
        }

        public static string DeviceName() => Build.Brand + "_" + Build.Model + "_" + Build.Device;

        /// <summary>
        /// versionName_apiLevel_Brand_Model_Device.
        /// </summary>
        public static string DeviceNameForNotificationRegistration()
        {
            var context = Application.Context;
            var versionName = context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
            return versionName + "_" + ((int)Build.VERSION.SdkInt) + "_" + DeviceName();
        }

        public void InitializeNotifications(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return;
            }

            CreateNotificationChannel();
            if (registrationToken != null)
            {
                OnRegistered(registrationToken);
            }

            if (!IsPermissionGranted())
            {
                AskPermission();
            }
        }

        /// <summary>
        /// Posts a notification that opens the app on the message (alertDialogMessage, else the
        /// notification's) and the linked page.
        /// </summary>
        public void SendLocalNotification(string notificationTitle, string notificationMessage, string alertDialogMessage, int? linkedPageId)
        {
            var context = Application.Context;
            CreateNotificationChannel();

            var intent = new Intent(context, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            intent.PutExtra("BeaconExtraShowContent", true);
            intent.PutExtra("BeaconExtraMessage", string.IsNullOrEmpty(alertDialogMessage) ? notificationMessage : alertDialogMessage);
            intent.PutExtra("BeaconExtraNewsId", linkedPageId?.ToString());
            intent.PutExtra(IntentExtrasKeys.NotificationTitle, notificationTitle);
            intent.PutExtra(IntentExtrasKeys.NotificationMessage, notificationMessage);

            int id = nextNotificationId++;
            var notification = new NotificationCompat.Builder(context, ChannelId)
                .SetContentTitle(notificationTitle)
                .SetContentText(notificationMessage)
                .SetSmallIcon(Resource.Drawable.ic_notification)
                .SetAutoCancel(true)
                .SetContentIntent(PendingIntent.GetActivity(context, id, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable))
                .Build();
            NotificationManagerCompat.From(context).Notify(id, notification);
        }

        public void SendToast(string message)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Toast.MakeText(Application.Context, message, ToastLength.Long).Show());
        }

        public void RemovePendingNotifications()
        {
            (Application.Context.GetSystemService(Context.NotificationService) as NotificationManager)?.CancelAll();
        }

        /// <summary>
        /// From API 33 posting needs the POST_NOTIFICATIONS runtime permission.
        /// </summary>
        public bool IsPermissionGranted()
        {
            return (int)Build.VERSION.SdkInt < 33
                || ContextCompat.CheckSelfPermission(Application.Context, Manifest.Permission.PostNotifications) == Permission.Granted;
        }

        public void AskPermission()
        {
            if ((int)Build.VERSION.SdkInt >= 33 && MainActivity.Instance != null)
            {
                ActivityCompat.RequestPermissions(MainActivity.Instance, new[] { Manifest.Permission.PostNotifications }, 999);
            }
        }

        private static void CreateNotificationChannel()
        {
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                var channel = new NotificationChannel(ChannelId, new Java.Lang.String(ChannelId), NotificationImportance.Default);
                channel.LockscreenVisibility = NotificationVisibility.Public;
                (Application.Context.GetSystemService(Context.NotificationService) as NotificationManager)?.CreateNotificationChannel(channel);
            }
        }
    }
}
