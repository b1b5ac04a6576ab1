/*
 * Drives beacon detection for one page. The view forwards its lifecycle calls here, and the first
 * appearance asks for location permission; if it is granted, ranging starts through the shared
 * platform beacon hook. When Bluetooth is off or limited, the user is prompted, and a one-second
 * timer polls the Bluetooth state until it is acceptable, then retries the start. Ranging results
 * and region entries are routed by minor to one DetectionPointMonitor per configured point, which
 * reports that point back to the view once enough close readings arrive. Only destroying the page
 * stops the timer and detection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Common.Helper;
using MobileApp.Helpers;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Ui.Container;
using MobileApp.Ui.Helper;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.Logic
{
    public class BeaconCoordinator
    {
        /// <summary>
        /// Set only once detection has started and cleared by StopBeaconDetection; a non-null value
        /// is what keeps CheckAndStartBeaconDetection from subscribing the handlers a second time.
        /// </summary>
        private IBeaconHook beaconHook;
        private BeaconFeature beaconFeature;
        private IBeaconCoordinatorView coordinatorView;

        /// <summary>
        /// Returned by the one-second timer callback, so setting it false on page destruction ends
        /// the timer's repetition.
        /// </summary>
        private volatile bool viewInExecution = true;
        /// <summary>
        /// Limits the location permission request to the first ViewOnAppearing call.
        /// </summary>
        private bool firstAppearing = true;
        /// <summary>
        /// Result of that single permission request; SetUp starts detection only when it is true,
        /// and nothing here asks again later.
        /// </summary>
        private bool locationPermissionGranted;
        private bool bluetoothStateChecked;

        /// <summary>
        /// Set after the user is sent to Bluetooth settings or has denied location permission; the
        /// timer then retries once Bluetooth is Enabled or EnabledForeground.
        /// </summary>
        private bool checkBluetoothOnTimer;
        /// <summary>
        /// Set when the status was Denied or EnabledForeground; the timer retries only once the
        /// status is exactly Enabled.
        /// </summary>
        private bool checkBluetoothAlwaysOnTimer;

        private IList<BeaconDetectionPoint> allMinors; // hardcoded and must be unique per region e6f43d5c-bc74-4879-8af1-5140312385fa

        /// <summary>
        /// One monitor per configured minor, created lazily on its first reading and kept for the
        /// coordinator's lifetime, so a point's fired state survives a stop and restart of
        /// detection; guarded by detectedPointsLocker.
        /// </summary>
        private Dictionary<string, DetectionPointMonitor> detectedPointsMonitors = new Dictionary<string, DetectionPointMonitor>();
        private object detectedPointsLocker = new object();
        private object beaconHookLocker = new object();

        public BeaconCoordinator(IBeaconCoordinatorView coordinatorView, BeaconFeature beaconFeature, IList<BeaconDetectionPoint> allMinors)
        {
            this.coordinatorView = coordinatorView;
            this.beaconFeature = beaconFeature;
            this.allMinors = allMinors;
        }

        /// <summary>
        /// False when the feature is None or no detection points are configured; every public
        /// lifecycle method then returns at once.
        /// </summary>
        public bool DetectBeacon
        {
            get
            {
                return this.beaconFeature == BeaconFeature.None || this.allMinors.Count <= 0 ? false : true;
            }
        }

        public void ViewConstructorDone()
        {
            if (!this.DetectBeacon)
            {
                return;
            }

            // Device.StartTimer repeats the callback while it returns true, so this poll runs
            // every second until viewInExecution turns false. If the foreground check succeeds,
            // the background check is not tested in that tick. An InvalidOperationException from a
            // poll is swallowed, so the timer keeps running.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                try
                {
                    // Each flag is cleared before retrying; if the retry again finds Bluetooth
                    // unusable, its prompt sets a flag anew.
                    if (this.checkBluetoothOnTimer && this.BluetoothStateOkNow())
                    {
                        this.checkBluetoothOnTimer = false;
                        this.CheckAndStartBeaconDetection();
                    }
                    else if (this.checkBluetoothAlwaysOnTimer && this.BluetoothStateAlwaysOkNow())
                    {
                        this.checkBluetoothAlwaysOnTimer = false;
                        this.CheckAndStartBeaconDetection();
                    }
                }
                catch (InvalidOperationException)
                {
                }

                return this.viewInExecution;
            });
        }

        public async Task ViewOnAppearing()
        {
            if (!this.DetectBeacon)
            {
                return;
            }

            // Only the first appearance asks for location permission; later appearances go through
            // ViewAppearedHook and reuse the stored result.
            if (this.firstAppearing)
            {
                this.firstAppearing = false;

                // Awaited before SetUp, because SetUp reads locationPermissionGranted.
                this.locationPermissionGranted = await this.CheckPermissionLocation();
                this.SetUp();
            }
        }

        public void ViewAppearedHook()
        {
            if (!this.DetectBeacon)
            {
                return;
            }

            // Called on every appearance; repeated calls do not re-subscribe, because
            // CheckAndStartBeaconDetection does nothing while a hook is held.
            this.SetUp();
        }

        public void ViewOnDisappearing()
        {
            if (!this.DetectBeacon)
            {
                return;
            }

            // CleanUp(false) changes no state, so a page that disappears or is hidden keeps
            // ranging and keeps the timer running.
            this.CleanUp(false);
        }

        public void ViewDisappearedHook()
        {
            if (!this.DetectBeacon)
            {
                return;
            }

            this.CleanUp(false);
        }

        public void ViewPageHiddenHook()
        {
            if (!this.DetectBeacon)
            {
                return;
            }

            this.CleanUp(false);
        }

        public void ViewPageDestroyedHook()
        {
            if (!this.DetectBeacon)
            {
                return;
            }

            // The only path that ends the timer and stops detection.
            this.CleanUp(true);
        }

        /// <summary>
        /// An Unknown status is treated like Enabled and detection starts. Any other status that is
        /// not Enabled leads to a prompt instead, and detection is not started on that call.
        /// </summary>
        private void CheckAndStartBeaconDetection()
        {
            IBeaconHook beaconHookCheck = DependencyService.Get<IBeaconHook>().GetSharedInstance;

            var info = beaconHookCheck.GetSharedInstance.BluetoothInfo;
            if (info.Status != BluetoothStatus.Enabled && info.Status != BluetoothStatus.Unknown)
            {
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    // Statuses other than Denied and EnabledForeground get a yes/no offer to open
                    // settings. Declining sets no retry flag, so only a later SetUp call tries
                    // again.
                    if (info.Status != BluetoothStatus.Denied && info.Status != BluetoothStatus.EnabledForeground)
                    {
                        if (await NavigationState.NavigationPage.DisplayAlert(info.DialogTitle, info.DialogMessage, Resources.GlobalResources.Yes, Resources.GlobalResources.No))
                        {
                            LogicHelper.OpenBluetoothSettings();
                            this.checkBluetoothOnTimer = true;
                        }
                    }
                    else
                    {
                        // For Denied and EnabledForeground, the timer waits for a plain Enabled
                        // status.
                        this.checkBluetoothAlwaysOnTimer = true;

                        // The setting flag lets the hook's own request run only the first time;
                        // after that, the user gets an alert and is sent to settings.
                        if (Helpers.Settings.FirstBluetoothAlwaysRequest)
                        {
                            Helpers.Settings.FirstBluetoothAlwaysRequest = false;
                            beaconHookCheck.GetSharedInstance.CheckRequestDetectionForegroundBackground();
                        }
                        else
                        {
                            await NavigationState.NavigationPage.DisplayAlert(Resources.GlobalResources.BluetoothStatusDisabledTitle, Resources.GlobalResources.BluetoothStatusAlwaysMandatoryMessage, Resources.GlobalResources.Ok);
                            LogicHelper.OpenBluetoothSettings();
                        }
                    }
                });
            }
            else
            {
                // Locked and checked for null, so two overlapping starts cannot both attach the
                // handlers.
                lock (this.beaconHookLocker)
                {
                    if (this.beaconHook == null)
                    {
                        this.beaconHook = beaconHookCheck;

                        this.beaconHook.DefineMajorAndMinorsForRegions("75", this.allMinors.Select(b => b.Minor).ToList());

                        this.beaconHook.ResetState();
                        this.beaconHook.GetSharedInstance.DidRangeNewActiveBeacons += this.DidRangeNewActiveBeacons;
                        this.beaconHook.GetSharedInstance.DidRangeActiveBeacons += this.DidRangeActiveBeacons;
                        this.beaconHook.GetSharedInstance.BeaconRegionEntered += this.BeaconRegionEntered;
                        this.beaconHook.GetSharedInstance.BeaconRegionLeft += this.BeaconRegionLeft;

                        this.beaconHook.GetSharedInstance.LogEvent += this.BeaconLog;

                        this.beaconHook.GetSharedInstance.IsReadyForRanging();
                        // The handlers are attached and the state is reset before monitoring is
                        // restarted, so events from the fresh start reach this coordinator.
                        this.beaconHook.GetSharedInstance.StopMonitoringBeacons();
                        this.beaconHook.GetSharedInstance.StartMonitoringBeacons();

                        this.bluetoothStateChecked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the ranging and region handlers that CheckAndStartBeaconDetection attached and
        /// clears the hook, so a later start would subscribe again.
        /// </summary>
        private void StopBeaconDetection()
        {
            if (this.beaconHook != null)
            {
                this.beaconHook.GetSharedInstance.StopMonitoringBeacons();
                this.beaconHook.GetSharedInstance.DidRangeNewActiveBeacons -= this.DidRangeNewActiveBeacons;
                this.beaconHook.GetSharedInstance.DidRangeActiveBeacons -= this.DidRangeActiveBeacons;
                this.beaconHook.GetSharedInstance.BeaconRegionEntered -= this.BeaconRegionEntered;
                this.beaconHook.GetSharedInstance.BeaconRegionLeft -= this.BeaconRegionLeft;
                this.beaconHook = null;
            }
        }

        private void CleanUp(bool destroyed)
        {
            if (destroyed)
            {
                this.viewInExecution = false;

                this.StopBeaconDetection();
            }
        }

        private void BeaconLog(object sender, StringEventArgs e)
        {
        }

        private void DidRangeNewActiveBeacons(object sender, BeaconEventArgs e)
        {
        }

        private void DidRangeActiveBeacons(object sender, BeaconEventArgs e)
        {
            // Nearest readings come first (lowest accuracy value), each stamped with the time it
            // is processed. Minors without a configured point get no monitor and are ignored.
            foreach (BeaconContent b in e.Beacons.OrderBy(b => b.Accuracy))
            {
                DateTime now = DateTime.UtcNow;

                DetectionPointMonitor monitor = this.CheckAndPrepareDetectionMonitor(b.Minor);
                if (monitor != null)
                {
                    monitor.NewMeasureBeacon(b.Minor, now, b.Accuracy);
                }
            }
        }

        /// <summary>
        /// Only the minor reaches the view; a minor that is not configured is dropped.
        /// </summary>
        private void NewBeaconDetected(DetectionItem detectedItem, int aboveLimitCount, double measureIntervalAverage, double value)
        {
            if (this.allMinors.Count(b => b.Minor == detectedItem.Minor) == 0)
            {
                return;
            }

            this.coordinatorView.NewBeaconDetected(detectedItem.Minor);
        }

        /// <summary>
        /// Returns the monitor for a configured minor, creating it under the lock on first use, and
        /// returns null for unknown minors. If a minor appears twice in allMinors, the settings of
        /// the first entry are used.
        /// </summary>
        private DetectionPointMonitor CheckAndPrepareDetectionMonitor(string minor)
        {
            DetectionPointMonitor monitor = null;
            lock (this.detectedPointsLocker)
            {
                if (this.allMinors.Count(d => d.Minor == minor) > 0)
                {
                    if (!this.detectedPointsMonitors.ContainsKey(minor))
                    {
                        monitor = new DetectionPointMonitor(this, minor, this.allMinors.Where(d => d.Minor == minor).First());
                        this.detectedPointsMonitors.Add(minor, monitor);
                    }
                    else
                    {
                        monitor = this.detectedPointsMonitors[minor];
                    }
                }
            }
            return monitor;
        }

        private void BeaconRegionEntered(object sender, BeaconRegionEventArgs e)
        {
            if (e == null || e.Region == null)
            {
                return;
            }

            DateTime now = DateTime.UtcNow;

            // A region entry counts as a reading with accuracy -1, which NewMeasureBeacon turns
            // into a value just inside the firing threshold. For example, with BeaconFiredAccuracy
            // 2.0 it becomes 1.98 and counts as close.
            DetectionPointMonitor monitor = this.CheckAndPrepareDetectionMonitor(e.Region.Minor);
            if (monitor != null)
            {
                monitor.NewMeasureBeacon(e.Region.Minor, now, -1);
            }
        }

        private void BeaconRegionLeft(object sender, BeaconRegionEventArgs e)
        {
            if (e != null)
            {
                BeaconRegionContent b = e.Region;
            }
        }

        /// <summary>
        /// Requests LocationAlways unless the feature is ForegroundOnly, in which case
        /// LocationWhenInUse is requested instead.
        /// </summary>
        private async Task<bool> CheckPermissionLocation()
        {
            List<Xamarin.Essentials.Permissions.BasePlatformPermission> options = new List<Xamarin.Essentials.Permissions.BasePlatformPermission>();
            options.Add(this.beaconFeature != BeaconFeature.ForegroundOnly ? new Xamarin.Essentials.Permissions.LocationAlways() : (Xamarin.Essentials.Permissions.BasePlatformPermission)new Xamarin.Essentials.Permissions.LocationWhenInUse());

            bool permissionGranted = await TelmerixHelper.CheckPermissions(options);
            // On denial the retry flag is set, so the timer later calls
            // CheckAndStartBeaconDetection directly, bypassing SetUp's permission test, once
            // Bluetooth reports Enabled or EnabledForeground.
            if (!permissionGranted)
            {
                this.checkBluetoothOnTimer = true;
                await NavigationState.NavigationPage.DisplayAlert(Resources.GlobalResources.BluetoothStatusDeniedTitle, Resources.GlobalResources.BluetoothStatusDeniedMessage, Resources.GlobalResources.Ok);
                LogicHelper.OpenBluetoothSettings();
            }

            return permissionGranted;
        }

        private void SetUp()
        {
            if (this.locationPermissionGranted)
            {
                this.CheckAndStartBeaconDetection();
            }
        }

        /// <summary>
        /// Polled by the timer; Enabled and EnabledForeground both count as usable here. A missing
        /// hook yields false, so the timer keeps waiting.
        /// </summary>
        private bool BluetoothStateOkNow()
        {
            IBeaconHook beaconHookCheck = DependencyService.Get<IBeaconHook>().GetSharedInstance;
            if (beaconHookCheck != null)
            {
                BluetoothInfo bluetoothInfo = beaconHookCheck.GetSharedInstance.BluetoothInfo;
                this.bluetoothStateChecked = (bluetoothInfo.Status == BluetoothStatus.Enabled || bluetoothInfo.Status == BluetoothStatus.EnabledForeground);
                return this.bluetoothStateChecked;
            }
            return false;
        }

        /// <summary>
        /// Stricter counterpart of BluetoothStateOkNow: only Enabled counts.
        /// </summary>
        private bool BluetoothStateAlwaysOkNow()
        {
            IBeaconHook beaconHookCheck = DependencyService.Get<IBeaconHook>().GetSharedInstance;
            if (beaconHookCheck != null)
            {
                BluetoothInfo bluetoothInfo = beaconHookCheck.GetSharedInstance.BluetoothInfo;
                this.bluetoothStateChecked = (bluetoothInfo.Status == BluetoothStatus.Enabled);
                return this.bluetoothStateChecked;
            }
            return false;
        }

        /// <summary>
        /// Per-platform proximity distance divided by ten; for example, a configured 25 gives 2.5.
        /// </summary>
        private static double DetectionLimit
        {
            get
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    return LogicState.CurrentDataContent.BeaconProximityDistanceIos / 10d;
                }
                else
                {
                    return LogicState.CurrentDataContent.BeaconProximityDistance / 10d;
                }
            }
        }

        /// <summary>
        /// Collects readings for one detection point and reports it to the coordinator at most
        /// once. timingFired is set and never reset, and the monitor stays in the coordinator's
        /// dictionary.
        /// </summary>
        private class DetectionPointMonitor
        {
            public DetectionPointMonitor(BeaconCoordinator view, string minor, BeaconDetectionPoint detectionPoint)
            {
                this.view = view;

                this.Minor = minor;
                this.DetectionPoint = detectionPoint;
            }

            public string Minor { get; private set; }
            public BeaconDetectionPoint DetectionPoint { get; private set; }

            /// <summary>
            /// Sliding window of the latest readings, oldest first.
            /// </summary>
            private IList<DetectionItem> lastDetectionsBeacon = new List<DetectionItem>();
            public IList<DetectionItem> LastDetectionsBeacon
            {
                get
                {
                    return this.lastDetectionsBeacon;
                }
            }

            private BeaconCoordinator view;
            private volatile bool timingFired = false;
            private object timingLocker = new object();
            private DateTime? lastMeasureUtcBeacon = null;
            private double measureIntervalAverageBeacon = 0;
            private volatile bool timingDetectedBeacon = false;

            public void CheckBeaconsNotFired()
            {
                if (!this.timingDetectedBeacon && this.LastDetectionsBeacon.Count > 0)
                {
                    if ((DateTime.UtcNow - this.lastMeasureUtcBeacon.Value).TotalSeconds > 8d)
                    {
                        lock (this.timingLocker)
                        {
                            if (!this.timingFired)
                            {
                                this.timingFired = true;
                                this.timingDetectedBeacon = true;
                                this.view.NewBeaconDetected(this.LastDetectionsBeacon.Last(), -1, -1, this.LastDetectionsBeacon.Last().Accuracy);
                            }
                        }
                    }
                }
            }

            public void NewMeasureBeacon(string minor, DateTime utc, double accuracy)
            {
                // NOTE: a negative accuracy comes from a region detection, we force 0.99 * FiredAccuracy to simulate a long distance range
                double theAccuracy = accuracy < 0 ? this.DetectionPoint.BeaconFiredAccuracy * 0.99 : accuracy;

                this.lastDetectionsBeacon.Add(new DetectionItem(minor, utc, theAccuracy));

                // Caps the window at ten by dropping the oldest readings, so the threshold count
                // below only sees the last ten.
                while (this.lastDetectionsBeacon.Count > 10)
                {
                    this.lastDetectionsBeacon.RemoveAt(0);
                }

                if (!this.timingDetectedBeacon)
                {
                    // Counts readings at or within the firing accuracy. Example: with
                    // BeaconFiredAccuracy 1.5, BeaconFiredAfterMin 3 and readings 2.0, 1.2, 1.4,
                    // 1.0, the counts are 0, 1, 2, 3, so the fourth reading fires with accuracy
                    // 1.0.
                    int lastDetectionsBeaconAccuraciesSatisfaction = this.LastDetectionsBeacon.Count(b => (b.Accuracy <= this.DetectionPoint.BeaconFiredAccuracy));
                    if (lastDetectionsBeaconAccuraciesSatisfaction >= this.DetectionPoint.BeaconFiredAfterMin)
                    {
                        // Set before taking the lock so later readings skip the counting; the
                        // timingFired check inside the lock still lets only one caller notify the
                        // view.
                        this.timingDetectedBeacon = true;

                        lock (this.timingLocker)
                        {
                            if (!this.timingFired)
                            {
                                this.timingFired = true;
                                DetectionItem lastDetectionBeaconItem = this.LastDetectionsBeacon.Last();
                                this.view.NewBeaconDetected(lastDetectionBeaconItem, lastDetectionsBeaconAccuraciesSatisfaction, this.measureIntervalAverageBeacon, lastDetectionBeaconItem.Accuracy);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Immutable record of one reading: minor, UTC time and accuracy, which may be the
        /// substituted value for a region entry.
        /// </summary>
        private class DetectionItem
        {
            public DetectionItem(string minor, DateTime eventDate, double accuracy)
            {
                this.Minor = minor;
                this.EventDate = eventDate;
                this.Accuracy = accuracy;
            }

            public string Minor { get; private set; }
            public DateTime EventDate { get; private set; }
            public double Accuracy { get; private set; }
        }
    }
}
