/*
 * Tracks the device position on Android by running two sources side by side: the platform
 * LocationManager (GPS and network providers) and the fused location client, each raising the same
 * LocationUpdated event with longitude then latitude. StartUpdatingLocation hands out an integer
 * ticket that the caller later gives back to StopUpdatingLocation. The ticket list is static and
 * so shared by every instance, and both sources are torn down only once it is empty. On API 26 and
 * above, background tracking starts a foreground service through intents and exposes this object
 * and the notification text through static properties. Provider enable and disable callbacks keep
 * flags that are used to re-request updates and to warn the user when both providers are off.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Extensions;
using Android.Gms.Location;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using MobileApp;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Resources;

namespace MobileApp.Droid.Hook
{
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "No better way.")]
    public class DeviceLocationHook : Java.Lang.Object, IDeviceLocationHook, ILocationListener
    {
        /// <summary>
        /// Outstanding tickets from every instance; StopUpdatingLocation tears the sources down
        /// only when this list becomes empty.
        /// </summary>
        private static List<int> activeInstances = new List<int>();
        /// <summary>
        /// Last ticket handed out; it is incremented before use, so the first ticket is 1 and
        /// tickets are always positive.
        /// </summary>
        private static int activeInstanceIdentifier = 0;

        /// <summary>
        /// Set by ActivateBackgroundTracking and cleared by StopBackgroundTracking.
        /// </summary>
        public static DeviceLocationHook Instance { get; set; }
        public static string CurrentTitle { get; set; }
        public static string CurrentSubtitle { get; set; }

        private LocationManager locationManager;
        private FusedLocationProviderClient fusedLocationProviderClient;
        private FusedLocationProviderCallback fusedCallback;
        /// <summary>
        /// Used as both interval and fastest interval of the fused request, which is built only
        /// when the client is created, so a later change applies from the next creation.
        /// </summary>
        private int timeMinimalIntervalInMs = 5000; // do not update more than once in timeMinimalIntervalInMs milliseconds
        /// <summary>
        /// Interval passed to LocationManager in RequestLocationUpdates; it defaults to 1000 until
        /// DefinePrecision gives it the same value as the fused interval.
        /// </summary>
        private int timeMinimalIntervalLocationManagerInMs = 1000; // do not update more than once in timeMinimalIntervalLocationManagerInMs milliseconds
        private int smallestDeplacementInMeter = 5; // do not update if less than x meters
        /// <summary>
        /// Set by the first GPS fix in OnLocationChanged and cleared when GPS is disabled, so
        /// network fixes are dropped only while GPS is delivering.
        /// </summary>
        private bool ignoreNetworkPositions = false; // to be activated when first gps position is taken

        /// <summary>
        /// Seeded from the provider state when the manager is created, then kept up to date by
        /// OnProviderDisabled and OnProviderEnabled.
        /// </summary>
        private bool networkPositionIsDisabled = false; // to be activated when network mode of location manager is disabled
        private bool gpsPositionIsDisabled = false; // to be activated when gps mode of location manager is disabled

        private Intent startServiceIntent;
        private Intent stopServiceIntent;

        public event System.EventHandler<LocationEventArgs> LocationUpdated;

        /// <summary>
        /// Issues a ticket and creates each source only if it does not exist yet. It then emits any
        /// cached fix at once, so a new caller gets a position even when the sources were already
        /// running.
        /// </summary>
        public int StartUpdatingLocation()
        {
            // Wraps the counter before it can overflow: at int.MaxValue the counter is set to 1,
            // so the pre-increment below yields ticket 2.
            if (activeInstanceIdentifier > int.MaxValue - 1)
                activeInstanceIdentifier = 1;

            var currentInstanceIdentifer = ++activeInstanceIdentifier;
            activeInstances.Add(currentInstanceIdentifer);

            // LocationManager part
            if (locationManager == null)
            {
                // Depends on MainActivity.Instance being available when tracking starts.
                locationManager = (LocationManager)MainActivity.Instance.GetSystemService(Context.LocationService);
                networkPositionIsDisabled = !locationManager.IsProviderEnabled(LocationManager.NetworkProvider);
                gpsPositionIsDisabled = !locationManager.IsProviderEnabled(LocationManager.GpsProvider);
                RequestLocationUpdates();
            }

            // A cached GPS fix is preferred; the network fix is used only when no GPS fix is
            // cached.
            Location location = locationManager.GetLastKnownLocation(LocationManager.GpsProvider);
            if (location == null)
                location = locationManager.GetLastKnownLocation(LocationManager.NetworkProvider);
            if (location != null)
                LocationUpdated?.Invoke(this, new LocationEventArgs(location.Longitude, location.Latitude));

            // FusedLocationProviderClient part
            if (fusedLocationProviderClient == null)
            {
                fusedLocationProviderClient = LocationServices.GetFusedLocationProviderClient(MainActivity.Instance);
                // Built from the precision fields as they are at creation time.
                var locationRequest = new LocationRequest()
                                .SetPriority(LocationRequest.PriorityHighAccuracy)
                                .SetInterval(timeMinimalIntervalInMs)
                                .SetFastestInterval(timeMinimalIntervalInMs)
                                .SetSmallestDisplacement(smallestDeplacementInMeter
                );
                fusedCallback = new FusedLocationProviderCallback(this);
                // The returned task is not awaited, so registration completes in the background.
                fusedLocationProviderClient.RequestLocationUpdatesAsync(locationRequest, fusedCallback, null);
            }
            // Not awaited, so the method returns before this finishes. The event is raised from a
            // thread-pool thread and may fire a second time after the LocationManager fix above.
            Task.Run(async () =>
            {
                
                // Checked inside the task because a StopUpdatingLocation call before the task runs
                // clears this field.
                if (fusedLocationProviderClient != null)
                {
                    var lc = await fusedLocationProviderClient.GetLastLocationAsync();
                    if (lc != null)
                        LocationUpdated?.Invoke(this, new LocationEventArgs(lc.Longitude, lc.Latitude));
                }
            });

            return currentInstanceIdentifer;
        }

        public void PrepareLocation()
        {
            // Not used in this hook
        }

        /// <summary>
        /// Both intervals get the same value. Running sources are not re-registered:
        /// LocationManager picks the values up on its next RequestLocationUpdates, and the fused
        /// client on its next creation.
        /// </summary>
        public void DefinePrecision(int distanceInMeter, int timeMinimalIntervalInMs)
        {
            smallestDeplacementInMeter = distanceInMeter;
            this.timeMinimalIntervalInMs = timeMinimalIntervalInMs;
            timeMinimalIntervalLocationManagerInMs = timeMinimalIntervalInMs;
        }

        /// <summary>
        /// Acts only on API 26 and above; on older versions nothing happens and the caller's ticket
        /// is kept. The start and stop intents are created once and reused.
        /// </summary>
        public void ActivateBackgroundTracking(int instanceCaller)
        {
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                if (startServiceIntent == null)
                {
                    startServiceIntent = new Intent(MainActivity.Instance, typeof(Helpers.LocalizationForegroundService));
                    startServiceIntent.SetAction("LocalizationForegroundService.action.START_SERVICE");
                }

                if (stopServiceIntent == null)
                {
                    stopServiceIntent = new Intent(MainActivity.Instance, typeof(Helpers.LocalizationForegroundService));
                    stopServiceIntent.SetAction("LocalizationForegroundService.action.STOP_SERVICE");
                }
                Instance = this;
                CurrentTitle = "LCP";
                CurrentSubtitle = GlobalResources.GpsTracking;

                if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    // if version >= 26 -> run as a foreground service
                    Application.Context.StartForegroundService(startServiceIntent);
                }
                else
                {
                    // if version < 26 -> run as a normal service
                    Application.Context.StartService(startServiceIntent);
                }

                // Releases the caller's ticket; if it was the last one, both sources are torn down
                // here.
                StopUpdatingLocation(instanceCaller);
            }
        }

        /// <summary>
        /// Clears Instance on every version, but the stop intent is sent only on API 26 and above.
        /// </summary>
        public void StopBackgroundTracking(int instanceCaller)
        {
            Instance = null;
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                Application.Context.StartService(stopServiceIntent);
            }
        }

        /// <summary>
        /// Removing a ticket that is not in the list has no effect. Once the list is empty, fields
        /// are nulled so that the next StartUpdatingLocation recreates the sources and re-reads the
        /// provider flags.
        /// </summary>
        public void StopUpdatingLocation(int instanceCaller)
        {
            activeInstances.Remove(instanceCaller);
            if (activeInstances.Count == 0)
            {
                if (locationManager != null)
                {
                    locationManager.RemoveUpdates(this);
                    locationManager.Dispose();
                    locationManager = null;
                }
                if (fusedLocationProviderClient != null)
                {
                    fusedLocationProviderClient.RemoveLocationUpdates(fusedCallback);
                    fusedLocationProviderClient = null;
                    fusedCallback = null;
                }
            }
        }

        /// <summary>
        /// Empties the ticket list first, so passing -1, which is never issued, still triggers the
        /// teardown.
        /// </summary>
        public void ResetDeviceLocationInstances()
        {
            activeInstances.Clear();
            StopUpdatingLocation(-1);
        }

        public void DisplayNotificationText(string title, string subtitle)
        {
            CurrentTitle = title;
            CurrentSubtitle = subtitle;
        }

        /// <summary>
        /// Example: a GPS fix is emitted and sets ignoreNetworkPositions; a later network fix is
        /// then dropped. Network fixes flow again only after GPS is disabled.
        /// </summary>
        public void OnLocationChanged(Location location)
        {
            if (location != null)
            {
                if (location.Provider == LocationManager.GpsProvider)
                    ignoreNetworkPositions = true;
                if (location.Provider == LocationManager.GpsProvider
                    || !ignoreNetworkPositions)
                    LocationUpdated?.Invoke(this, new LocationEventArgs(location.Longitude, location.Latitude));
            }
        }

        /// <summary>
        /// Disabling GPS also clears ignoreNetworkPositions, so network fixes are accepted again. A
        /// toast appears only when both flags are set.
        /// </summary>
        public void OnProviderDisabled(string provider)
        {
            if (provider == LocationManager.NetworkProvider)
                networkPositionIsDisabled = true;
            if (provider == LocationManager.GpsProvider)
            {
                gpsPositionIsDisabled = true;
                ignoreNetworkPositions = false;
            }

            if (networkPositionIsDisabled && gpsPositionIsDisabled) // both disabled
            {
                string alertTextToDisplay = GlobalResources.LocationNotActivated;
                Toast.MakeText(MainActivity.Instance, alertTextToDisplay, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// After either provider is enabled, updates are requested again for every provider that is
        /// currently enabled.
        /// </summary>
        public void OnProviderEnabled(string provider)
        {
            if (provider == LocationManager.NetworkProvider)
                networkPositionIsDisabled = false;
            if (provider == LocationManager.GpsProvider)
                gpsPositionIsDisabled = false;

            RequestLocationUpdates();
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }

        /// <summary>
        /// Registers this listener with the same interval and distance for each provider that is
        /// enabled at this moment.
        /// </summary>
        private void RequestLocationUpdates()
        {
            int _timeMinimalIntervalLocationManagerInMs = timeMinimalIntervalLocationManagerInMs;
            int _smallestDeplacementInMeter = smallestDeplacementInMeter;

            if (locationManager.IsProviderEnabled(LocationManager.GpsProvider))
                locationManager.RequestLocationUpdates(LocationManager.GpsProvider,
                    _timeMinimalIntervalLocationManagerInMs,
                    _smallestDeplacementInMeter, this);
            if (locationManager.IsProviderEnabled(LocationManager.NetworkProvider))
                locationManager.RequestLocationUpdates(LocationManager.NetworkProvider,
                    _timeMinimalIntervalLocationManagerInMs,
                    _smallestDeplacementInMeter, this);
        }

        /// <summary>
        /// The parameter is not used. Live provider state is returned while the manager exists,
        /// otherwise the last recorded GPS flag.
        /// </summary>
        public bool IsLocationActivatedOnDevice(bool always)
        {
            // useless -> for IOS
            if (locationManager != null)
                return locationManager.IsProviderEnabled(LocationManager.GpsProvider);
            else
                return !gpsPositionIsDisabled;
        }

        /// <summary>
        /// Forwards fused results to the outer hook's event; the sender passed is this callback
        /// object, not the hook.
        /// </summary>
        private class FusedLocationProviderCallback : LocationCallback
        {
            private DeviceLocationHook hook;

            public FusedLocationProviderCallback(DeviceLocationHook hook)
            {
                this.hook = hook;
            }

            public override void OnLocationAvailability(LocationAvailability locationAvailability)
            {
            }

            public override void OnLocationResult(LocationResult result)
            {
                // Only the first location of a batch is reported; the rest are ignored.
                if (result.Locations.Any())
                {
                    Location lastLocation = result.Locations.First();
                    hook.LocationUpdated?.Invoke(this, new LocationEventArgs(lastLocation.Longitude, lastLocation.Latitude));
                }
            }
        }
    }
}
