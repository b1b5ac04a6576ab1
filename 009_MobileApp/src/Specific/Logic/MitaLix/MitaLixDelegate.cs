/*
 * Defines the handler signature and event arguments that carry a detected POI to listeners such as
 * the track selection page.
 */
using System;

namespace MobileApp.Specific.Logic.MitaLix
{
    public delegate void OnDetectedPOIDelegate(object sender, DetectedPOIArgs e);

    public class DetectedPOIArgs : EventArgs
    {
        public POI Poi
        {
            get;
            private set;
        }

        public DetectedPOIArgs(POI poi)
        {
            Poi = poi;
        }
    }
}
