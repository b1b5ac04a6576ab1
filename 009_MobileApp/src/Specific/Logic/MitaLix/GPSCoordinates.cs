/*
 * Plain value holders for the location logic: a latitude and longitude pair, and a point of
 * interest made of a coordinate, an integer detection radius and an ID. All values are set once in
 * the constructors.
 */
namespace MobileApp.Specific.Logic.MitaLix
{
    public class GPSCoordinate
    {
        public double Latitude { 
            get; 
            private set; 
        }

        public double Longitude { 
            get;
            private set;
        }

        public GPSCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }

    public class POI
    {
        public GPSCoordinate GpsCoordinate {
            get;
            private set;
        }

        public int DetectionRadius {
            get;
            private set;
        }

        /// <summary>
        /// The track page treats an ID of -1 as not being a real POI.
        /// </summary>
        public int ID {
            get;
            private set;
        }

        public POI(GPSCoordinate gpsCoordinate, int detectionRadius, int ID)
        {
            GpsCoordinate = gpsCoordinate;
            DetectionRadius = detectionRadius;
            this.ID = ID;
        }
    }
}
