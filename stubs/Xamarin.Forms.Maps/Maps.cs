// Stand-in for the Xamarin.Forms.Maps package: a map view holding pins and the shown region, written from its callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid
    }

    public enum PinType
    {
        Generic,
        Place
    }

    public struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = Math.Min(Math.Max(longitude, -180.0), 180.0);
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public bool Equals(Position other) => Latitude == other.Latitude && Longitude == other.Longitude;

        public override bool Equals(object obj) => obj is Position other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Latitude, Longitude);
    }

    public struct Distance
    {
        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }
    }

    /// <summary>
    /// A region: its center and its height and width in degrees.
    /// </summary>
    public sealed class MapSpan
    {
        // Mean length of one degree of latitude on the earth's surface.
        private const double MetersPerDegree = 111320.0;

        private readonly Position center;
        private readonly double latitudeDegrees;
        private readonly double longitudeDegrees;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            this.center = center;
            this.latitudeDegrees = Math.Min(Math.Max(latitudeDegrees, 8.3e-6), 90.0);
            this.longitudeDegrees = Math.Min(Math.Max(longitudeDegrees, 8.3e-6), 180.0);
        }

        /// <summary>Half the smaller side of the region.</summary>
        public Distance Radius
        {
            get
            {
                double latitudeMeters = latitudeDegrees * MetersPerDegree;
                double longitudeMeters = longitudeDegrees * MetersPerDegree * Math.Cos(center.Latitude * Math.PI / 180.0);
                return new Distance(Math.Min(latitudeMeters, longitudeMeters) / 2.0);
            }
        }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            double latitudeDegrees = 2 * radius.Meters / MetersPerDegree;
            double cos = Math.Max(Math.Cos(center.Latitude * Math.PI / 180.0), 1e-6);
            double longitudeDegrees = latitudeDegrees / cos;
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }
    }

    public class Pin : BindableObject
    {
        public object MarkerId { get; set; }

        public string Label { get; set; }

        public string Address { get; set; }

        public Position Position { get; set; }

        public PinType Type { get; set; }
    }

    /// <summary>
    /// A map view: its type, pins and the region last moved to (VisibleRegion stays null until then).
    /// </summary>
    public class Map : View
    {
        public static readonly BindableProperty MapTypeProperty =
            BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);

        public static readonly BindableProperty IsShowingUserProperty =
            BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        public static readonly BindableProperty HasZoomEnabledProperty =
            BindableProperty.Create(nameof(HasZoomEnabled), typeof(bool), typeof(Map), true);

        public MapType MapType
        {
            get { return (MapType)GetValue(MapTypeProperty); }
            set { SetValue(MapTypeProperty, value); }
        }

        public bool IsShowingUser
        {
            get { return (bool)GetValue(IsShowingUserProperty); }
            set { SetValue(IsShowingUserProperty, value); }
        }

        public bool HasZoomEnabled
        {
            get { return (bool)GetValue(HasZoomEnabledProperty); }
            set { SetValue(HasZoomEnabledProperty, value); }
        }

        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public MapSpan VisibleRegion { get; private set; }

        /// <summary>What the device's screen shows of the map (no tiles here): its pins and their positions.</summary>
        public string Text => "map: " + string.Join("; ", Pins.Select(p => string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.0000}, {2:0.0000})", p.Label, p.Position.Latitude, p.Position.Longitude)));

        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
            OnPropertyChanged(nameof(VisibleRegion));
        }
    }

    /// <summary>
    /// Address lookups against the small address list this device holds: the file FORMSDEVICE_ADDRESSES names,
    /// one address a line as "latitude;longitude;address" (lines starting with # are skipped). An address is
    /// found by its text (whole text first, then the addresses holding the text asked for), a position gives
    /// the address nearest to it. No list, no match.
    /// </summary>
    public class Geocoder
    {
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            string wanted = (address ?? string.Empty).Trim();
            var matches = Addresses()
                .Where(a => wanted.Length > 0 && a.Address.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(a => string.Equals(a.Address, wanted, StringComparison.OrdinalIgnoreCase) ? 0 : 1)
                .Select(a => a.Position)
                .ToList();
            return Task.FromResult<IEnumerable<Position>>(matches);
        }

        public Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position)
        {
            var nearest = Addresses().OrderBy(a => DistanceInMeters(a.Position, position)).Take(1).Select(a => a.Address).ToList();
            return Task.FromResult<IEnumerable<string>>(nearest);
        }

        private static IEnumerable<(Position Position, string Address)> Addresses()
        {
            string file = Environment.GetEnvironmentVariable("FORMSDEVICE_ADDRESSES");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                yield break;
            }

            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split(new[] { ';' }, 3);
                if (line.StartsWith("#") || parts.Length < 3
                    || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double latitude)
                    || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double longitude))
                {
                    continue;
                }

                yield return (new Position(latitude, longitude), parts[2].Trim());
            }
        }

        // Great-circle distance (haversine, mean earth radius).
        private static double DistanceInMeters(Position a, Position b)
        {
            double toRadians = Math.PI / 180.0;
            double dLat = (b.Latitude - a.Latitude) * toRadians;
            double dLon = (b.Longitude - a.Longitude) * toRadians;
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(a.Latitude * toRadians) * Math.Cos(b.Latitude * toRadians) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * 6371000.0 * Math.Asin(Math.Min(1.0, Math.Sqrt(h)));
        }
    }
}
