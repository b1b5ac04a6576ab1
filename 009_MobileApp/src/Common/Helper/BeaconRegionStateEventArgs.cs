/*
 * Event data pairing a region state with the beacon region it is reported for; both are set once
 * in the constructor.
 */
using System;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;

namespace MobileApp.Common.Helper
{
    public class BeaconRegionStateEventArgs : EventArgs
    {
        public BeaconRegionStateEventArgs(BeaconRegionState state, BeaconRegionContent region)
        {
            State = state;
            Region = region;
        }

        public BeaconRegionState State { get; private set; }

        public BeaconRegionContent Region { get; private set; }
    }
}
