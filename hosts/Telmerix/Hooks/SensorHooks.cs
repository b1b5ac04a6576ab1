/*
 * Location, beacon and AR hooks for a machine host. DeviceLocationHook gives every caller of
 * StartUpdatingLocation a number and runs one shared polling loop while any number is still
 * registered. The loop reads the last known location, raises LocationUpdated and waits for the
 * configured interval. ARHook owns its own DeviceLocationHook and copies each update into
 * Latitude, Longitude and GpsReady. BeaconHook only reports Bluetooth as not available.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Common.Helper;
using MobileApp.Logic;
using MobileApp;
using MobileApp.Logic.Platform.Hook;
using Xamarin.Essentials;

namespace Telmerix.Hooks
{
    /// <summary>
    /// IDeviceLocationHook through Xamarin.Essentials Geolocation (the device's): while at least one
    /// caller has started updates, the position is read every few seconds and LocationUpdated is raised.
    /// </summary>
    public class DeviceLocationHook : IDeviceLocationHook
    {
        /// <summary>
        /// Holds the numbers of callers still wanting updates. It is also the lock for every start
        /// and stop, so the polling source is created and cancelled under the same lock.
        /// </summary>
        private readonly HashSet<int> instances = new HashSet<int>();
        private int lastInstance;
        private int intervalInMs = 5000;
        private CancellationTokenSource polling;

        public event EventHandler<LocationEventArgs> LocationUpdated;

        public void PrepareLocation()
        {
        }

        public void DefinePrecision(int distanceInMeter, int timeMinimalIntervalInMs)
        {
            // The interval has a floor of 500 ms: 100 gives 500, and 2000 stays 2000. The loop
            // reads it before each wait, so a change applies from the next wait.
            intervalInMs = Math.Max(timeMinimalIntervalInMs, 500);
        }

        public int StartUpdatingLocation()
        {
            lock (instances)
            {
                // Numbers only grow, so no number is handed out twice, even after stops. The loop
                // starts only when none is running.
                instances.Add(++lastInstance);
                if (polling == null)
                {
                    polling = new CancellationTokenSource();
                    // The task is discarded because the loop catches its own exceptions.
                    _ = Poll(polling.Token);
                }

                return lastInstance;
            }
        }

        public void StopUpdatingLocation(int instanceCaller)
        {
            lock (instances)
            {
                // Stopping an unknown or already stopped number has no effect. Polling ends only
                // when the last number is gone.
                instances.Remove(instanceCaller);
                if (instances.Count == 0)
                {
                    polling?.Cancel();
                    polling = null;
                }
            }
        }

        public void ResetDeviceLocationInstances()
        {
            lock (instances)
            {
                // Drops every caller at once; numbers handed out earlier no longer count.
                instances.Clear();
                polling?.Cancel();
                polling = null;
            }
        }

        public void ActivateBackgroundTracking(int instanceCaller)
        {
        }

        public void StopBackgroundTracking(int instanceCaller)
        {
        }

        public void DisplayNotificationText(string title, string subtitle)
        {
        }

        public bool IsLocationActivatedOnDevice(bool always) => true;

        private async Task Poll(CancellationToken token)
        {
            // Each round reads, raises and waits. A cancel during the wait throws
            // TaskCanceledException and ends the loop; a cancel between rounds is caught by the
            // while check.
            while (!token.IsCancellationRequested)
            {
                try
                {
                    var location = await Geolocation.GetLastKnownLocationAsync();
                    // With no known location yet nothing is raised, and the loop waits for the
                    // next round.
                    if (location != null)
                    {
                        LocationUpdated?.Invoke(this, new LocationEventArgs(location.Longitude, location.Latitude));
                    }

                    await Task.Delay(intervalInMs, token);
                }
                catch (TaskCanceledException)
                {
                    return;
                }
                catch (Exception e)
                {
                    // Any other error is logged and ends this loop.
                    Logger.LogError(e);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// IBeaconHook: a machine has no Bluetooth; beacons are never seen.
    /// </summary>
    public class BeaconHook : IBeaconHook
    {
        /// <summary>
        /// GetSharedInstance returns this one static instance, whichever instance it is read on.
        /// </summary>
        private static readonly BeaconHook Shared = new BeaconHook();

        public event EventHandler<EventArgs> ReadyForRanging;

        public event EventHandler<BeaconRegionEventArgs> BeaconRegionEntered;

        public event EventHandler<BeaconRegionEventArgs> BeaconRegionLeft;

        public event EventHandler<BeaconEventArgs> DidRangeActiveBeacons;

        public event EventHandler<BeaconEventArgs> DidRangeNewActiveBeacons;

        public event EventHandler<BeaconRegionStateEventArgs> DidDetermineRegionState;

        public event EventHandler<StringEventArgs> LogEvent;

        public bool UseOnlyCustomBeaconEvents { get; set; }

        public IBeaconHook GetSharedInstance => Shared;

        public BeaconRegionContent[] Regions { get; set; }

        public BluetoothInfo BluetoothInfo { get; } = new BluetoothInfo { Status = BluetoothStatus.NotAvailable };

        public void DefineMajorAndMinorsForRegions(string major, IList<string> minors)
        {
        }

        public void ResetState()
        {
        }

        public void StartMonitoringBeacons()
        {
        }

        public void StopMonitoringBeacons()
        {
        }

        public void IsReadyForRanging()
        {
        }

        public void CheckRequestDetectionForegroundBackground()
        {
        }

        public void CheckPermissionsAlwaysNatively()
        {
        }
    }

    /// <summary>
    /// IARHook: a machine has no motion sensors; the GPS fix is the device's position, read as the location hook
    /// reads it while heading and location updates run.
    /// </summary>
    public class ARHook : IARHook
    {
        private readonly DeviceLocationHook location = new DeviceLocationHook();
        private int locationInstance;

        public ARHook()
        {
            // Every update from the owned hook sets both coordinates and marks GPS as ready. The
            // handler is attached once and lives as long as this ARHook.
            location.LocationUpdated += (sender, e) => (Latitude, Longitude, GpsReady) = (e.Latitude, e.Longitude, true);
        }

        /// <summary>
        /// Nine values that are never written here, so they stay zero.
        /// </summary>
        public double[] Rotation { get; } = new double[9];

        public bool GpsAvailable => location.IsLocationActivatedOnDevice(false);

        public bool GpsReady { get; private set; }

        public double Latitude { get; private set; }

        public double Longitude { get; private set; }

        public double Altitude => 0;

        public double Heading => 0;

        public double Elevation => 0;

        public void StartMotionUpdate()
        {
        }

        public void StopMotionUpdate()
        {
        }

        public void StartHeadingAndLocationUpdate()
        {
            // GpsReady is cleared first, so it turns true only with a fix from this run. The 1000
            // ms interval gives about one reading a second.
            GpsReady = false;
            location.DefinePrecision(0, 1000);
            locationInstance = location.StartUpdatingLocation();
        }

        public void StopHeadingAndLocationUpdate()
        {
            // Stops only the number returned by the latest start.
            location.StopUpdatingLocation(locationInstance);
        }

        /// <summary>
        /// A new DeviceHook is created on every call.
        /// </summary>
        public double DeviceHeight() => new DeviceHook().ScreenHeight();

        public double DeviceWidth() => new DeviceHook().ScreenWidth();

        public double NavigationBarHeight() => 0;
    }
}
