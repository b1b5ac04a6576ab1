/*
 * Carries a longitude and latitude pair as event data; both are set once by the constructor and
 * are read-only afterwards.
 */
using System;

namespace MobileApp.Logic.Platform.Hook
{
    public class LocationEventArgs : EventArgs
    {
        public LocationEventArgs(double longitude, double latitude)
        {
            Longitude = longitude;
            Latitude = latitude;
        }

        public double Longitude { get; private set; }

        public double Latitude { get; private set; }
    }
}
