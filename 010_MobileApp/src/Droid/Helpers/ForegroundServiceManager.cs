/*
 * Builds and holds the ongoing notification used by the location foreground service, through one
 * lazily created shared instance. InitializeNotification must run before the notification, its
 * builder or its id are read, because they stay null or zero until then.
 * LocalizationForegroundService calls it just before StartForeground, and later rebuilds the
 * notification from the stored builder to refresh its text. Setup may also open the system screen
 * that asks the user to exempt the app from battery optimizations. CloseNotification cancels the
 * notification by its stored id.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using MobileApp.Droid;
using NotificationCompat = AndroidX.Core.App.NotificationCompat;

namespace MobileApp.Droid.Helpers
{
    /// <summary>
    /// Foreground service manager.
    /// </summary>
    class ForegroundServiceManager
    {
        internal const bool UseForegroundServiceForAllVersions = false;

        private static ForegroundServiceManager sharedForegroundServiceManager;
        /// <summary>
        /// Time of the last battery-optimization check in UTC. It is null until the first
        /// InitializeNotification.
        /// </summary>
        private DateTime? lastCheckBatteryOptimizations;

        internal static ForegroundServiceManager SharedForegroundServiceManager
        {
            get
            {
                return sharedForegroundServiceManager ??
                    (sharedForegroundServiceManager = new ForegroundServiceManager());
            }
        }

        internal int ForegroundServiceNotificationId
        {
            get;
            private set;
        }

        internal Notification ForegroundServiceNotification
        {
            get;
            private set;
        }

        internal NotificationCompat.Builder ForegroundServiceNotificationBuilder
        {
            get;
            private set;
        }

        public ForegroundServiceManager()
        {
        }

        public void InitializeNotification()
        {
            PrepareForegroundService();
        }

        private void PrepareForegroundService()
        {
            if (lastCheckBatteryOptimizations == null ||
                (lastCheckBatteryOptimizations.Value - DateTime.UtcNow).TotalSeconds > 5)
            {
                lastCheckBatteryOptimizations = DateTime.UtcNow;

                // Avoid the battery optimizer:
                string packageName = MainActivity.Instance.PackageName;
                PowerManager powerManager = (PowerManager)MainActivity.Instance.GetSystemService(Context.PowerService);

                // When the app is not yet exempt, the request intent carries a package: URI, so
                // the system dialog targets this app only.
                if (!powerManager.IsIgnoringBatteryOptimizations(packageName))
                {
                    Intent intent = new Intent();
                    intent.SetAction(Android.Provider.Settings.ActionRequestIgnoreBatteryOptimizations);
                    intent.SetData(Android.Net.Uri.Parse($"package:{packageName}"));
                    MainActivity.Instance.StartActivity(intent);
                }
            }

            // NOTIFICATION CHANNEL

            string id = "LCP Service"; // This id needs to be constant.

            Java.Lang.ICharSequence channelName = new Java.Lang.String(id);
            // The same constant string serves as the channel id and the title. SetDefaults(0)
            // turns off the default sound, vibration and lights. SetOnlyAlertOnce keeps later
            // updates under the same id from alerting again.
            ForegroundServiceNotificationBuilder = new NotificationCompat.Builder(MainActivity.Instance, id)
                .SetContentTitle(id)
                .SetContentText(MobileApp.Resources.GlobalResources.GpsTracking)
                .SetSmallIcon(Resource.Drawable.ic_notification)
                .SetDefaults(0)
                .SetContentIntent(BuildIntentToShowMainActivity()) // This is the main action (tapping notification)
                .SetOnlyAlertOnce(true)
                .SetOngoing(true);

            Notification notification = ForegroundServiceNotificationBuilder.Build();

            // Channels exist only from API 26, and a notification posted to a channel id that was
            // never created is not shown there. Creating a channel with an id that already exists
            // does not add a second channel.
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                var notificationChannel = new NotificationChannel(id, channelName, NotificationImportance.High);
                notificationChannel.LockscreenVisibility = NotificationVisibility.Public;

                var notificationManager = (NotificationManager)Android.App.Application.Context.
                    GetSystemService(Context.NotificationService);
                notificationManager.CreateNotificationChannel(notificationChannel);
            }

            // The fixed id 901 ties StartForeground, the periodic Notify refreshes and Cancel to
            // one and the same notification.
            ForegroundServiceNotificationId = 901;
            ForegroundServiceNotification = notification;
        }

        private PendingIntent BuildIntentToShowMainActivity()
        {
            var notificationIntent = new Intent(MainActivity.Instance, typeof(MainActivity));
            // Request code 0 with UpdateCurrent makes repeated builds reuse a single PendingIntent
            // rather than create new ones.
            notificationIntent.SetFlags(ActivityFlags.PreviousIsTop);

            // If dealing with Android 12+ version.
            if ((int)Build.VERSION.SdkInt >= 31)
            {
                // Use the FLAG_IMMUTABLE flag instead of FLAG_UPDATE_CURRENT due to Android 12+ requiring immutability of PendingIntents being created.
                return PendingIntent.GetActivity(MainActivity.Instance, 0, notificationIntent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
            }
            else
            {
                // Use the FLAG_UPDATE_CURRENT flag instead of FLAG_IMMUTABLE due to Android <12 doesn't require immutability of PendingIntents being created.
                return PendingIntent.GetActivity(MainActivity.Instance, 0, notificationIntent, PendingIntentFlags.UpdateCurrent);
            }
        }

        internal void ActivateNotification()
        {
        }

        internal void CloseNotification()
        {
            // Cancel uses the stored id, which is 0 if InitializeNotification never ran.
            NotificationManager notificationManager = (NotificationManager)Application.Context
                .GetSystemService(Context.NotificationService);

            notificationManager.Cancel(ForegroundServiceNotificationId);
        }
    }
}
