// Stand-in for the Xamarin.GooglePlayServices.Location binding (Android.Gms.Location): the fused location
// provider fuses nothing here; it takes the stand-in device's GPS and network fixes from its location manager
// and hands each to the callbacks that asked for updates.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Locations;
using Android.OS;

namespace Android.Gms.Location
{
    public static class LocationServices
    {
        public static FusedLocationProviderClient GetFusedLocationProviderClient(Context context) => new FusedLocationProviderClient(context);
    }

    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;
        public const int PriorityBalancedPowerAccuracy = 102;
        public int Priority { get; private set; } = PriorityBalancedPowerAccuracy;
        public long Interval { get; private set; } = 3600000;
        public long FastestInterval { get; private set; } = 600000;
        public float SmallestDisplacement { get; private set; }
        public LocationRequest SetPriority(int priority) { Priority = priority; return this; }
        public LocationRequest SetInterval(long millis) { Interval = millis; return this; }
        public LocationRequest SetFastestInterval(long millis) { FastestInterval = millis; return this; }
        public LocationRequest SetSmallestDisplacement(float meters) { SmallestDisplacement = meters; return this; }
    }

    public class LocationAvailability : Java.Lang.Object
    {
        public LocationAvailability(bool available) { IsLocationAvailable = available; }
        public bool IsLocationAvailable { get; }
    }

    public class LocationResult : Java.Lang.Object
    {
        public LocationResult(IList<Android.Locations.Location> locations) { Locations = locations; }
        public IList<Android.Locations.Location> Locations { get; }
        public Android.Locations.Location LastLocation => Locations.Count > 0 ? Locations[Locations.Count - 1] : null;
    }

    public abstract class LocationCallback : Java.Lang.Object
    {
        public virtual void OnLocationAvailability(LocationAvailability locationAvailability) { }
        public virtual void OnLocationResult(LocationResult result) { }
    }

    public class FusedLocationProviderClient : Java.Lang.Object
    {
        readonly LocationManager manager;
        readonly Dictionary<LocationCallback, Relay> relays = new Dictionary<LocationCallback, Relay>();

        internal FusedLocationProviderClient(Context context)
        {
            manager = (LocationManager)context.GetSystemService(Context.LocationService);
        }

        public Task<Android.Locations.Location> GetLastLocationAsync()
            => Task.FromResult(manager.GetLastKnownLocation(LocationManager.GpsProvider) ?? manager.GetLastKnownLocation(LocationManager.NetworkProvider));

        public Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback, Looper looper)
        {
            var relay = new Relay(callback);
            lock (relays) relays[callback] = relay;
            // Only PriorityHighAccuracy selects GPS; every other priority, balanced power
            // included, listens to the network provider alone.
            var provider = request.Priority == LocationRequest.PriorityHighAccuracy ? LocationManager.GpsProvider : LocationManager.NetworkProvider;
            // The looper is ignored and Interval goes unused: the location manager is paced by
            // FastestInterval, whereas the Play services client delivers on the given looper at
            // about Interval, never faster than FastestInterval.
            manager.RequestLocationUpdates(provider, request.FastestInterval, request.SmallestDisplacement, relay);
            // Availability is reported synchronously, before this method returns.
            callback.OnLocationAvailability(new LocationAvailability(manager.IsProviderEnabled(provider)));
            return Task.CompletedTask;
        }

        public Task RemoveLocationUpdates(LocationCallback callback)
        {
            Relay relay;
            lock (relays) { if (!relays.Remove(callback, out relay)) return Task.CompletedTask; }
            manager.RemoveUpdates(relay);
            return Task.CompletedTask;
        }

        sealed class Relay : Java.Lang.Object, ILocationListener
        {
            readonly LocationCallback callback;
            public Relay(LocationCallback callback) { this.callback = callback; }
            public void OnLocationChanged(Android.Locations.Location location) => callback.OnLocationResult(new LocationResult(new[] { location }));
            public void OnProviderDisabled(string provider) => callback.OnLocationAvailability(new LocationAvailability(false));
            public void OnProviderEnabled(string provider) => callback.OnLocationAvailability(new LocationAvailability(true));
            public void OnStatusChanged(string provider, Availability status, Bundle extras) { }
        }
    }
}
