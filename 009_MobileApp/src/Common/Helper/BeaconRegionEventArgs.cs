/*
 * Event data carrying one beacon region, set in the constructor and read-only afterward.
 */
using System;
using MobileApp.Common.ApiContainer;

namespace MobileApp.Common.Helper
{
    public class BeaconRegionEventArgs : EventArgs
    {
        public BeaconRegionEventArgs(BeaconRegionContent region)
        {
            Region = region;
        }

        public BeaconRegionContent Region { get; private set; }
    }
}
