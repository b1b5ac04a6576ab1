// Stand-in for the AltBeacon Android library binding (AltBeaconOrg.BoundBeacon): the beacon manager with its
// monitored and ranged regions and their notifiers. The stand-in device has no Bluetooth radio of its own:
// what a scan cycle hears is handed to ReportScan, which tells the notifiers, as the library's scan service
// does, which regions were entered or left and which beacons each ranged region holds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Runtime;

namespace AltBeaconOrg.BoundBeacon
{
    /// <summary>A beacon identifier: a UUID, a number (major, minor) or hex bytes; compared by value.</summary>
    public class Identifier : Java.Lang.Object
    {
        readonly string value;
        Identifier(string value) { this.value = value; }

        public static Identifier Parse(string stringValue)
        {
            if (string.IsNullOrEmpty(stringValue)) throw new ArgumentException("Identifiers cannot be constructed from null or empty strings");
            if (Guid.TryParse(stringValue, out var uuid)) return new Identifier(uuid.ToString("D"));
            if (int.TryParse(stringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) && number >= 0 && number <= 65535) return new Identifier(number.ToString(CultureInfo.InvariantCulture));
            return new Identifier(stringValue.ToLowerInvariant());
        }

        public override string ToString() => value;
        public override bool Equals(object obj) => obj is Identifier other && other.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    public class Beacon : Java.Lang.Object
    {
        protected Beacon() { }

        public Identifier Id1 { get; private set; }
        public Identifier Id2 { get; private set; }
        public Identifier Id3 { get; private set; }
        public int Rssi { get; private set; }
        public int TxPower { get; private set; }

        /// <summary>Metres from the device, from the signal strength and the beacon's power at 1 m (free-space path loss).</summary>
        public double Distance => TxPower == 0 || Rssi == 0 ? -1 : Math.Pow(10, (TxPower - Rssi) / 20.0);

        public class Builder : Java.Lang.Object
        {
            readonly Beacon beacon = new Beacon();
            public Builder SetId1(string id1) { beacon.Id1 = Identifier.Parse(id1); return this; }
            public Builder SetId2(string id2) { beacon.Id2 = Identifier.Parse(id2); return this; }
            public Builder SetId3(string id3) { beacon.Id3 = Identifier.Parse(id3); return this; }
            public Builder SetRssi(int rssi) { beacon.Rssi = rssi; return this; }
            public Builder SetTxPower(int txPower) { beacon.TxPower = txPower; return this; }
            public Beacon Build() => beacon;
        }
    }

    /// <summary>The beacons whose identifiers match the ones given (a null identifier matches any).</summary>
    public class Region : Java.Lang.Object
    {
        public Region(string uniqueId, Identifier id1, Identifier id2, Identifier id3)
        {
            UniqueId = uniqueId ?? throw new ArgumentNullException(nameof(uniqueId));
            Id1 = id1;
            Id2 = id2;
            Id3 = id3;
        }

        public string UniqueId { get; }
        public Identifier Id1 { get; }
        public Identifier Id2 { get; }
        public Identifier Id3 { get; }

        public bool MatchesBeacon(Beacon beacon)
            => (Id1 == null || Id1.Equals(beacon.Id1)) && (Id2 == null || Id2.Equals(beacon.Id2)) && (Id3 == null || Id3.Equals(beacon.Id3));

        public override bool Equals(object obj) => obj is Region other && other.UniqueId == UniqueId;
        public override int GetHashCode() => UniqueId.GetHashCode();
    }

    public interface IBeaconConsumer : IJavaObject
    {
        void OnBeaconServiceConnect();
    }

    public interface IMonitorNotifier : IJavaObject
    {
        void DidDetermineStateForRegion(int state, Region region);
        void DidEnterRegion(Region region);
        void DidExitRegion(Region region);
    }

    public static class MonitorNotifier
    {
        public const int Inside = 1;
        public const int Outside = 0;
    }

    public interface IRangeNotifier : IJavaObject
    {
        void DidRangeBeaconsInRegion(ICollection<Beacon> beacons, Region region);
    }

    public class BeaconManager : Java.Lang.Object
    {
        static BeaconManager instance;

        readonly List<IBeaconConsumer> consumers = new List<IBeaconConsumer>();
        readonly List<IMonitorNotifier> monitorNotifiers = new List<IMonitorNotifier>();
        readonly List<IRangeNotifier> rangeNotifiers = new List<IRangeNotifier>();
        readonly Dictionary<Region, bool> monitoredRegions = new Dictionary<Region, bool>();
        readonly List<Region> rangedRegions = new List<Region>();

        BeaconManager() { }

        /// <summary>The RSSI filter the scan service smooths readings with.</summary>
        public static Java.Lang.Class RssiFilterImplClass { get; set; }

        public static BeaconManager GetInstanceForApplication(Context context) => instance ??= new BeaconManager();

        public ICollection<Region> MonitoredRegions { get { lock (consumers) return monitoredRegions.Keys.ToList(); } }
        public ICollection<Region> RangedRegions { get { lock (consumers) return rangedRegions.ToList(); } }

        /// <summary>Whether Bluetooth LE is on: the stand-in device's scanning always is.</summary>
        public bool CheckAvailability() => true;

        /// <summary>Binds a consumer to the scan service, which is at once connected.</summary>
        public void Bind(IBeaconConsumer consumer)
        {
            lock (consumers)
            {
                if (consumers.Contains(consumer)) return;
                consumers.Add(consumer);
            }
            consumer.OnBeaconServiceConnect();
        }

        public void Unbind(IBeaconConsumer consumer) { lock (consumers) consumers.Remove(consumer); }
        public bool IsBound(IBeaconConsumer consumer) { lock (consumers) return consumers.Contains(consumer); }

        public void AddMonitorNotifier(IMonitorNotifier notifier) { lock (consumers) if (!monitorNotifiers.Contains(notifier)) monitorNotifiers.Add(notifier); }
        public void RemoveAllMonitorNotifiers() { lock (consumers) monitorNotifiers.Clear(); }
        public void AddRangeNotifier(IRangeNotifier notifier) { lock (consumers) if (!rangeNotifiers.Contains(notifier)) rangeNotifiers.Add(notifier); }
        public void RemoveAllRangeNotifiers() { lock (consumers) rangeNotifiers.Clear(); }

        public void StartMonitoringBeaconsInRegion(Region region) { lock (consumers) monitoredRegions[region] = false; }
        public void StopMonitoringBeaconsInRegion(Region region) { lock (consumers) monitoredRegions.Remove(region); }
        public void StartRangingBeaconsInRegion(Region region) { lock (consumers) if (!rangedRegions.Contains(region)) rangedRegions.Add(region); }
        public void StopRangingBeaconsInRegion(Region region) { lock (consumers) rangedRegions.Remove(region); }

        /// <summary>One scan cycle of the device's radio, which heard the given beacons: a monitored region that
        /// now holds a beacon and did not is entered, one that no longer holds one is left; each ranged region is
        /// told the beacons it holds.</summary>
        public void ReportScan(ICollection<Beacon> heard)
        {
            var changes = new List<(Region region, bool inside)>();
            var ranged = new List<(Region region, List<Beacon> beacons)>();
            IMonitorNotifier[] monitors;
            IRangeNotifier[] rangers;
            lock (consumers)
            {
                foreach (var region in monitoredRegions.Keys.ToList())
                {
                    var inside = heard.Any(region.MatchesBeacon);
                    if (inside != monitoredRegions[region]) changes.Add((region, inside));
                    monitoredRegions[region] = inside;
                }
                foreach (var region in rangedRegions) ranged.Add((region, heard.Where(region.MatchesBeacon).ToList()));
                monitors = monitorNotifiers.ToArray();
                rangers = rangeNotifiers.ToArray();
            }
            foreach (var (region, inside) in changes)
            {
                foreach (var notifier in monitors)
                {
                    if (inside) notifier.DidEnterRegion(region); else notifier.DidExitRegion(region);
                    notifier.DidDetermineStateForRegion(inside ? MonitorNotifier.Inside : MonitorNotifier.Outside, region);
                }
            }
            foreach (var (region, beacons) in ranged)
                foreach (var notifier in rangers) notifier.DidRangeBeaconsInRegion(beacons, region);
        }
    }
}

namespace AltBeaconOrg.BoundBeacon.Service
{
    /// <summary>The auto-regressive moving average filter of RSSI readings.</summary>
    public class ArmaRssiFilter : Java.Lang.Object
    {
        public static double DefaultArmaSpeed { get; private set; } = 0.1;

        public static void SetDEFAULT_ARMA_SPEED(double speed) => DefaultArmaSpeed = speed;
    }
}
