/*
 * Event data carrying a collection of beacons together with a region, both set once in the
 * constructor and read-only afterward.
 */
using System;
using System.Collections.Generic;
using MobileApp.Common.ApiContainer;

namespace MobileApp.Common.Helper
{
    public class BeaconEventArgs : EventArgs
    {
        public BeaconEventArgs(ICollection<BeaconContent> beacons, BeaconRegionContent region)
        {
            Beacons = beacons;
            Region = region;
        }

        public ICollection<BeaconContent> Beacons { get; private set; }

        public BeaconRegionContent Region { get; private set; }
    }
}
