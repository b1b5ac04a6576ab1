// Stands in for Xamarin.Essentials 1.8.1 Geolocation, Location and Map: the console device's GPS fix is the one
// set on it (FormsDevice's `locate` command); without a fix the location is null. The map app is printed.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum GeolocationAccuracy
    {
        Medium = 3
    }

    public enum DistanceUnits
    {
        Kilometers = 0
    }

    // The console device has one fix, whatever the accuracy asked for.
    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy)
        {
        }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        // Great-circle distance (haversine) on a sphere of the Earth's mean radius.
        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units)
        {
            const double EarthRadiusKm = 6371;
            static double Rad(double degrees) => degrees * Math.PI / 180;
            var dLat = Rad(locationEnd.Latitude - locationStart.Latitude);
            var dLon = Rad(locationEnd.Longitude - locationStart.Longitude);
            var a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(Rad(locationStart.Latitude)) * Math.Cos(Rad(locationEnd.Latitude)) * Math.Pow(Math.Sin(dLon / 2), 2);
            return EarthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        public override string ToString() => $"Latitude: {Latitude}, Longitude: {Longitude}";
    }

    public enum NavigationMode
    {
        None = 0,
        Driving = 3
    }

    public class MapLaunchOptions
    {
        public string Name { get; set; }

        public NavigationMode NavigationMode { get; set; }
    }

    public static class Map
    {
        public static Task OpenAsync(double latitude, double longitude, MapLaunchOptions options)
        {
            if (options == null)
                throw new ArgumentNullException(nameof(options));
            StandIn.Print($"[map] {options.Name} at {latitude.ToString(CultureInfo.InvariantCulture)}, {longitude.ToString(CultureInfo.InvariantCulture)}"
                + (options.NavigationMode == NavigationMode.None ? "" : $" (directions: {options.NavigationMode})"));
            return Task.CompletedTask;
        }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLastKnownLocationAsync() => GetLocationAsync(null);

        // As on the phone, reading the location needs the location permission granted.
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            var status = Permissions.StatusOf(nameof(Permissions.LocationWhenInUse));
            if (status != PermissionStatus.Granted && Permissions.StatusOf(nameof(Permissions.LocationAlways)) != PermissionStatus.Granted)
                throw new PermissionException($"{nameof(Permissions.LocationWhenInUse)} permission was not granted: {status}");
            var fix = StandIn.Location;
            return Task.FromResult(fix == null ? null : new Location(fix.Latitude, fix.Longitude));
        }
    }
}
