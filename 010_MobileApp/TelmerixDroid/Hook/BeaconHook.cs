/*
 * Bridges the AltBeacon BeaconManager to the app's IBeaconHook events. StartMonitoringBeacons
 * turns Regions into AltBeacon regions, using either the regions set directly or those derived
 * from the defined major and minors. It starts monitoring and ranging on each region and binds
 * this consumer. Once the service connects, OnBeaconServiceConnect registers this object as
 * monitor and range notifier, so the library's callbacks then raise the region and ranging events.
 * rangedBeacons remembers every beacon seen since the last ResetState, so DidRangeNewActiveBeacons
 * reports each beacon once. Every access to it is locked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AltBeaconOrg.BoundBeacon;
using Android;
using Android.App;
using AndroidX.Core.App;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Common.Helper;
using MobileApp.Droid.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;

namespace MobileApp.Droid.Hook
{
    /// <summary>
    /// Beacons on Android through the AltBeacon library: the regions of the defined major and minors (or the
    /// ones set) are monitored and ranged; region entries and exits and the ranged beacons come back as the
    /// hook's events. One shared instance serves the app (SharedBeaconHook).
    /// </summary>
    public class BeaconHook : Java.Lang.Object, IBeaconHook, IBeaconConsumer, IMonitorNotifier, IRangeNotifier
    {
        /// <summary>
        /// Filled on the first read of SharedBeaconHook.
        /// </summary>
        private static BeaconHook sharedBeaconHook;

        private readonly BeaconManager beaconManager;
        /// <summary>
        /// Keys are "uuid/major/minor" strings; the set only grows until ResetState clears it.
        /// </summary>
        private readonly HashSet<string> rangedBeacons = new HashSet<string>();
        /// <summary>
        /// The regions StartMonitoringBeacons started, kept so StopMonitoringBeacons can stop
        /// exactly those.
        /// </summary>
        private readonly List<Region> activeRegions = new List<Region>();
        /// <summary>
        /// Null means Regions falls back to the major and minors.
        /// </summary>
        private BeaconRegionContent[] regions;

        public BeaconHook()
        {
            beaconManager = BeaconManager.GetInstanceForApplication(Application.Context);
        }

        public static BeaconHook SharedBeaconHook => sharedBeaconHook ?? (sharedBeaconHook = new BeaconHook());

        public event EventHandler<EventArgs> ReadyForRanging;

        public event EventHandler<BeaconRegionEventArgs> BeaconRegionEntered;

        public event EventHandler<BeaconRegionEventArgs> BeaconRegionLeft;

        public event EventHandler<BeaconEventArgs> DidRangeActiveBeacons;

        public event EventHandler<BeaconEventArgs> DidRangeNewActiveBeacons;

        public event EventHandler<BeaconRegionStateEventArgs> DidDetermineRegionState;

        public event EventHandler<StringEventArgs> LogEvent;

        public bool UseOnlyCustomBeaconEvents { get; set; }

        public IBeaconHook GetSharedInstance => SharedBeaconHook;

        /// <summary>
        /// The major the regions were defined with (DefineMajorAndMinorsForRegions).
        /// </summary>
        public string Major { get; private set; }

        public IList<string> Minors { get; private set; } = new List<string>();

        /// <summary>
        /// The regions set, else the ones of the defined major and minors.
        /// </summary>
        public BeaconRegionContent[] Regions
        {
            // With no regions set and no major, this is an empty array. Otherwise BeaconHelper is
            // called again on every read.
            get { return regions ?? (Major == null ? new BeaconRegionContent[0] : BeaconHelper.GetActiveBeaconRegions(Major, Minors)); }
            set { regions = value; }
        }

        public BluetoothInfo BluetoothInfo => new BluetoothInfo { Status = beaconManager.CheckAvailability() ? BluetoothStatus.Enabled : BluetoothStatus.Disabled };

        public void DefineMajorAndMinorsForRegions(string major, IList<string> minors)
        {
            Major = major;
            // Null minors become an empty list.
            Minors = minors ?? new List<string>();
        }

        public void ResetState()
        {
            lock (rangedBeacons)
            {
                // After clearing, the next ranging cycle reports every beacon as new again.
                rangedBeacons.Clear();
            }
        }

        /// <summary>
        /// Monitors and ranges every region (each region once: its entry and exit contents share it).
        /// </summary>
        public void StartMonitoringBeacons()
        {
            // Stopping first makes a repeated start replace the regions rather than add to them.
            StopMonitoringBeacons();
            // Only the first content of each identifier is kept, so any other settings of a
            // duplicate are dropped.
            foreach (var content in Regions.GroupBy(r => r.Identifier).Select(g => g.First()))
            {
                var region = BeaconConverter.ToRegion(content);
                activeRegions.Add(region);
                beaconManager.StartMonitoringBeaconsInRegion(region);
                beaconManager.StartRangingBeaconsInRegion(region);
            }

            // Bind comes after the regions are registered; the notifiers are attached only once
            // the service connects.
            beaconManager.Bind(this);
            Log("StartMonitoringBeacons: " + activeRegions.Count + " regions");
        }

        public void StopMonitoringBeacons()
        {
            foreach (var region in activeRegions)
            {
                beaconManager.StopMonitoringBeaconsInRegion(region);
                beaconManager.StopRangingBeaconsInRegion(region);
            }

            activeRegions.Clear();
            beaconManager.Unbind(this);
        }

        public void IsReadyForRanging()
        {
            ReadyForRanging?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Detection in the background needs the background location permission (API 29 and above).
        /// </summary>
        public void CheckRequestDetectionForegroundBackground()
        {
            if (MainActivity.Instance != null && (int)Android.OS.Build.VERSION.SdkInt >= 29)
            {
                // Below API 29, or with no main activity, no permission is requested.
                ActivityCompat.RequestPermissions(MainActivity.Instance, new[] { Manifest.Permission.AccessFineLocation, Manifest.Permission.AccessBackgroundLocation }, 998);
            }
        }

        public void CheckPermissionsAlwaysNatively()
        {
            CheckRequestDetectionForegroundBackground();
        }

        public void OnBeaconServiceConnect()
        {
            // Until this runs, no region or ranging callback reaches this object.
            beaconManager.AddMonitorNotifier(this);
            beaconManager.AddRangeNotifier(this);
        }

        public void DidEnterRegion(Region region)
        {
            BeaconRegionEntered?.Invoke(this, new BeaconRegionEventArgs(BeaconConverter.ToRegionContent(region, BeaconRegionState.Inside)));
        }

        public void DidExitRegion(Region region)
        {
            BeaconRegionLeft?.Invoke(this, new BeaconRegionEventArgs(BeaconConverter.ToRegionContent(region, BeaconRegionState.Outside)));
        }

        public void DidDetermineStateForRegion(int state, Region region)
        {
            // Any state other than Inside, including an unknown one, is reported as Outside.
            var regionState = state == MonitorNotifier.Inside ? BeaconRegionState.Inside : BeaconRegionState.Outside;
            DidDetermineRegionState?.Invoke(this, new BeaconRegionStateEventArgs(regionState, BeaconConverter.ToRegionContent(region, regionState)));
        }

        /// <summary>
        /// The beacons of a ranging cycle; the ones not ranged before (since ResetState) also as new.
        /// </summary>
        public void DidRangeBeaconsInRegion(ICollection<Beacon> beacons, Region region)
        {
            // Empty cycles, and cycles before any data content is loaded, raise nothing and mark
            // no beacon as seen.
            if (beacons.Count == 0 || LogicState.CurrentDataContent == null)
            {
                return;
            }

            var regionContent = BeaconConverter.ToRegionContent(region, BeaconRegionState.Inside);
            var contents = beacons.Select(BeaconConverter.ToBeaconContent).ToList();
            List<BeaconContent> newContents;
            lock (rangedBeacons)
            {
                // HashSet.Add returns true only the first time a key is added, so this filter both
                // picks the new beacons and records them. For example, a beacon seen in two cycles
                // counts as new only in the first.
                newContents = contents.Where(b => rangedBeacons.Add(b.ProximityUniqueIdentifier + "/" + b.Major + "/" + b.Minor)).ToList();
            }

            // Both events are raised after the lock is released, first with every beacon of the
            // cycle and then with only the new ones.
            DidRangeActiveBeacons?.Invoke(this, new BeaconEventArgs(contents, regionContent));
            if (newContents.Count > 0)
            {
                DidRangeNewActiveBeacons?.Invoke(this, new BeaconEventArgs(newContents, regionContent));
            }
        }

        private void Log(string text)
        {
            LogEvent?.Invoke(this, new StringEventArgs(text));
        }
    }
}
