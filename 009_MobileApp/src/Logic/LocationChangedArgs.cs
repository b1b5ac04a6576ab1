/*
 * Event data that carries the new coordinate when a location change is reported.
 */
using System;

namespace MobileApp.Logic
{
    public class LocationChangedArgs : EventArgs
    {
        public GPSCoordinate Coordinate { get; private set; }

        public LocationChangedArgs(GPSCoordinate coordinate)
        {
            Coordinate = coordinate;
        }
    }
}
