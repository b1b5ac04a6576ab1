/*
 * Immutable latitude and longitude pair; both values are fixed by the constructor and read-only
 * afterwards.
 */
namespace MobileApp.Logic
{
    public class GPSCoordinate
    {
        public double Latitude { get; private set; }
        public double Longitude { get; private set; } 

        public GPSCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }
}
