/*
 * Immutable point of interest holding its coordinate, detection radius, numeric ID and whether it
 * is a quiz element, all set by the constructor and read-only afterwards.
 */
namespace MobileApp.Logic
{
    public class POI
    {
        public GPSCoordinate GpsCoordinate { get; private set; } 

        public int DetectionRadius { get; private set; } 

        public int ID { get; private set; }

        public bool IsQuizElement { get; private set; }

        public POI(GPSCoordinate gpsCoordinate, int detectionRadius, int id, bool isQuizElement)
        {
            GpsCoordinate = gpsCoordinate;
            DetectionRadius = detectionRadius;
            ID = id;
            IsQuizElement = isQuizElement;
        }
    }
}
