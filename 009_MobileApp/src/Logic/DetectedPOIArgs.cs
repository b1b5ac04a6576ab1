/*
 * Event data that carries the POI that was detected.
 */
using System;

namespace MobileApp.Logic
{
    public class DetectedPOIArgs : EventArgs
    {
        public POI Poi { get; private set; }

        public DetectedPOIArgs(POI poi)
        {
            Poi = poi;
        }
    }
}
