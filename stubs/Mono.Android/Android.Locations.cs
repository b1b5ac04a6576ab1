// Stand-in for Mono.Android's Android.Locations namespace: the location service and the geocoder of a device
// without a GPS receiver or geocoding service (no provider, no address found).
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;

namespace Android.Locations
{
    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public class Location : Java.Lang.Object
    {
        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Address : Java.Lang.Object
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string CountryCode { get; set; }
    }

    public class LocationManager : Java.Lang.Object
    {
        public IList<string> GetProviders(bool enabledOnly) => new List<string>();
    }

    public class Geocoder : Java.Lang.Object
    {
        public Geocoder(Context context) { }
        public Task<IList<Address>> GetFromLocationNameAsync(string locationName, int maxResults) => Task.FromResult<IList<Address>>(new List<Address>());
    }
}
