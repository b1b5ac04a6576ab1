/*
 * Runs as a started foreground service that keeps location tracking alive and shows its status in
 * an ongoing notification. A START_SERVICE intent builds the notification through the shared
 * ForegroundServiceManager, promotes the service to the foreground and begins a once-per-second
 * handler loop. STOP_SERVICE or destruction ends the loop, drops the foreground state and removes
 * the notification. The loop registers for location updates on its first tick and rewrites the
 * notification title and text from DeviceLocationHook on every tick. GPS fixes alone are passed on
 * to DeviceLocationHook, although network updates are also requested.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using MobileApp.Common.BindingContext;
using MobileApp.Common.Enums;
using MobileApp.Droid;
using MobileApp.Droid.Hook;
using MobileApp.Logic;

namespace MobileApp.Droid.Helpers
{
    /// <summary>
    /// Localization foreground service.
    /// </summary>
    [Service(Exported = false, Name = "ch.telrevio.telmerix.LocalizationForegroundService")]
    public class LocalizationForegroundService : Service, ILocationListener
    {
        /// <summary>
        /// Start action key.
        /// </summary>
        public const string ActionStartService = "LocalizationForegroundService.action.START_SERVICE";

        /// <summary>
        /// Stop action key.
        /// </summary>
        public const string ActionStopService = "LocalizationForegroundService.action.STOP_SERVICE";

        /// <summary>
        /// Main activity key.
        /// </summary>
        public const string ActionMainActivity = "LocalizationForegroundService.action.MAIN_ACTIVITY";

        /// <summary>
        /// The service started key.
        /// </summary>
        public const string ServiceStartedKey = "has_service_been_started";

        /// <summary>
        /// Milliseconds between ticks: the first tick runs 1000 ms after start, then every 1000 ms
        /// after that.
        /// </summary>
        public const int DelayBetweenRefresh = 1000;

        /// <summary>
        /// Stops a second START intent from posting a second loop, and keeps a leftover tick from
        /// updating the notification after a stop.
        /// </summary>
        private bool isStarted;
        private Handler handler;
        private System.Action runnable;
        LocationManager locationManager;

        public override void OnCreate()
        {
            base.OnCreate();

            // new Handler() binds to the looper of the calling thread. OnCreate runs on the main
            // thread, so every tick runs there as well.
            handler = new Handler();
            runnable = new System.Action(() =>
            {
                // Location registration is put off until the first tick and runs again only while
                // locationManager is still null.
                if (locationManager == null)
                    PrepareLocationManager();

                var builder = ForegroundServiceManager.SharedForegroundServiceManager.ForegroundServiceNotificationBuilder;
                if (builder != null && isStarted)
                {
                    builder.SetContentTitle(DeviceLocationHook.CurrentTitle);
                    builder.SetContentText(DeviceLocationHook.CurrentSubtitle);
                    var notification = builder.Build();

                    // Set Flags to keep the notification ongoing and alerting only once.
                    notification.Flags = NotificationFlags.Ongoing | NotificationFlags.OnlyAlertOnce;

                    // Show notification
                    var notificationManager = (NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
                    notificationManager.Notify(ForegroundServiceManager.SharedForegroundServiceManager.ForegroundServiceNotificationId, notification);
                }

                // Re-posting itself is what makes the loop repeat. RemoveCallbacks on stop or
                // destroy breaks the chain.
                this.handler.PostDelayed(this.runnable, DelayBetweenRefresh);
            });
        }

        private void PrepareLocationManager()
        {
            locationManager = (LocationManager)MainActivity.Instance.GetSystemService(Context.LocationService);

            // Each provider sends an update at most about every 10 s, and only after the device
            // has moved at least 5 m.
            int locationRefreshTimeInMilliseconds = 10000; // 10 sec
            int locationMinimumDistanceChangeInMeters = 5; // 5 meters

            // Each enabled provider is registered on its own. If neither is enabled, no updates
            // arrive, and because locationManager is already set, later ticks do not retry.
            if (locationManager.IsProviderEnabled(LocationManager.GpsProvider))
            {
                locationManager.RequestLocationUpdates(LocationManager.GpsProvider, locationRefreshTimeInMilliseconds, locationMinimumDistanceChangeInMeters, this);
            }

            if (locationManager.IsProviderEnabled(LocationManager.NetworkProvider))
            {
                locationManager.RequestLocationUpdates(LocationManager.NetworkProvider, locationRefreshTimeInMilliseconds, locationMinimumDistanceChangeInMeters, this);
            }
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }

        public void OnLocationChanged(Location location)
        {
            if (location != null)
            {
                // Network fixes stop here, so DeviceLocationHook sees only GPS positions.
                if (location.Provider == LocationManager.GpsProvider)
                {
                    DeviceLocationHook.Instance?.OnLocationChanged(location);
                }
            }
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // The system restarts a sticky service with a null intent. The ?. operator makes such
            // a start match neither action and do nothing.
            if (ActionStartService.Equals(intent?.Action))
            {
                if (!isStarted)
                {
                    ForegroundServiceManager.SharedForegroundServiceManager.InitializeNotification();

                    // The id and notification come from InitializeNotification just above, so its
                    // call must stay first.
                    StartForeground(ForegroundServiceManager.SharedForegroundServiceManager.ForegroundServiceNotificationId,
                                    ForegroundServiceManager.SharedForegroundServiceManager.ForegroundServiceNotification);

                    this.handler.PostDelayed(this.runnable, DelayBetweenRefresh);

                    isStarted = true;
                }
            }
            else if (ActionStopService.Equals(intent?.Action))
            {
                isStarted = false;
                // Removing the pending tick before stopping keeps the loop from re-posting the
                // notification.
                this.handler.RemoveCallbacks(this.runnable);
                StopForeground(true);
                StopSelf();
            }

            // Sticky asks the system to recreate the service after it is killed, which leads to
            // the null-intent case handled above.
            return StartCommandResult.Sticky;
        }

        public override IBinder OnBind(Intent intent)
        {
            // Return null because this is a pure started service.
            return null;
        }

        /// <summary>
        /// STOP reaches this method through StopSelf, and this is the only place where location
        /// updates are removed.
        /// </summary>
        public override void OnDestroy()
        {
            // Stop the handler.
            this.handler.RemoveCallbacks(this.runnable);

            // Stop receiving location updates.
            locationManager?.RemoveUpdates(this);

            // Remove the notification on the status bar.
            if (isStarted)
            {
                StopForeground(true);
                StopSelf();
                isStarted = false;
            }

            // The notification is cancelled even when the service never reached the started state.
            ForegroundServiceManager.SharedForegroundServiceManager.CloseNotification();

            base.OnDestroy();
        }

        private PendingIntent BuildIntentToShowMainActivity()
        {
            var notificationIntent = new Intent(this, typeof(MainActivity));
            notificationIntent.SetFlags(ActivityFlags.PreviousIsTop);

            // If dealing with Android 12+ version.
            if ((int)Build.VERSION.SdkInt >= 31)
            {
                // Use the FLAG_IMMUTABLE flag instead of FLAG_UPDATE_CURRENT due to Android 12+ requiring immutability of PendingIntents being created.
                return PendingIntent.GetActivity(this.Application.ApplicationContext, 0, notificationIntent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
            }
            else
            {
                // Use the FLAG_UPDATE_CURRENT flag instead of FLAG_IMMUTABLE due to Android <12 doesn't require immutability of PendingIntents being created.
                return PendingIntent.GetActivity(this.Application.ApplicationContext, 0, notificationIntent, PendingIntentFlags.UpdateCurrent);
            }
        }
    }
}
