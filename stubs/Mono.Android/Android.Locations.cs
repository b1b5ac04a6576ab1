// Stand-in for Mono.Android's Android.Locations namespace: the location manager of the stand-in device and its
// geocoder. Its GPS and network providers are on; a fix reaches the device only through SetTestProviderLocation (as
// a mock provider feeds a device), and then goes to the listeners registered for that provider. The device has no
// geocoding service: no address is found.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Locations
{
    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }
        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public float Accuracy { get; set; }
        public long Time { get; set; }
    }

    public class Address : Java.Lang.Object
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras);
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        readonly Dictionary<string, Location> lastKnown = new Dictionary<string, Location>();
        readonly List<(string provider, ILocationListener listener)> listeners = new List<(string, ILocationListener)>();

        public bool IsProviderEnabled(string provider) => provider == GpsProvider || provider == NetworkProvider;

        public Location GetLastKnownLocation(string provider)
        {
            lock (listeners) return lastKnown.TryGetValue(provider, out var location) ? location : null;
        }

        public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener)
        {
            lock (listeners) listeners.Add((provider, listener));
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (listeners) listeners.RemoveAll(l => l.listener == listener);
        }

        /// <summary>Sets the provider's current fix and hands it to the listeners of that provider.</summary>
        public void SetTestProviderLocation(string provider, Location location)
        {
            List<ILocationListener> targets;
            lock (listeners)
            {
                location.Provider = provider;
                lastKnown[provider] = location;
                targets = listeners.FindAll(l => l.provider == provider).ConvertAll(l => l.listener);
            }
            foreach (var listener in targets) listener.OnLocationChanged(location);
        }
    }

    public class Geocoder : Java.Lang.Object
    {
        public Geocoder(Context context) { }
        public Task<IList<Address>> GetFromLocationNameAsync(string locationName, int maxResults) => Task.FromResult<IList<Address>>(new List<Address>());
    }
}
