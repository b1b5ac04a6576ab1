using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;

namespace MobileApp.Droid.Helpers
{
    /// <summary>
    /// Beaconpoint converter.
    /// </summary>
    public static class BeaconConverter
    {
        /// <summary>
        /// Converts a Beacon to a BeaconContent object.
        /// </summary>
        /// <returns>The beacon content.</returns>
        /// <param name="beacon">Beacon.</param>
        public static BeaconContent ToBeaconContent(AltBeaconOrg.BoundBeacon.Beacon beacon)
        {
            // Gets the data content.
            var dataContent = LogicState.CurrentDataContent;

            // On Nexus devices the reported distance is multiplied by 6, so a reading of 0.5
            // becomes 3; this value is also stored as Accuracy.
            var distanceGap = AndroidHelper.IsNexusDevice() ? beacon.Distance * 6 : beacon.Distance;

            // Set default value.
            BeaconProximity proximity = BeaconProximity.Unknown;

            // These thresholds are in the same unit as the distance; the result is overwritten
            // just below in every case.
            if (distanceGap <= 1)
            {
                proximity = BeaconProximity.Immediate;
            }
            else if (distanceGap <= 3)
            {
                proximity = BeaconProximity.Near;
            }
            else if (distanceGap > 3)
            {
                proximity = BeaconProximity.Far;
            }

            // If data content minimal size is upper than 0.
            if (dataContent.BeaconProximityDistance > 0 && distanceGap <= dataContent.BeaconProximityDistance / 10d)
            {
                // Inside the configured range, the proximity configured in the data content is
                // used rather than the computed one.
                proximity = dataContent.BeaconProximity;
            }
            else
            {
                proximity = BeaconProximity.Far;
            }

            // Create the new beacon.
            var beaconContent = new BeaconContent
            {
                ProximityUniqueIdentifier = beacon.Id1.ToString(),
                Proximity = proximity,
                Major = beacon.Id2.ToString(),
                Minor = beacon.Id3.ToString(),
                Accuracy = distanceGap,
                ReceivedSignalStrengthIndicator = beacon.Rssi
            };

            // Return the new beacon.
            return beaconContent;
        }

        /// <summary>
        /// Converts a Region to a BeaconRegionContent object.
        /// </summary>
        /// <returns>The beacon content.</returns>
        /// <param name="region">Region.</param>
        public static BeaconRegionContent ToRegionContent(AltBeaconOrg.BoundBeacon.Region region, BeaconRegionState state)
        {
            // Create the new region.
            var regionContent = new BeaconRegionContent
            {
                Identifier = region.UniqueId,
                ProximityUniqueIdentifier = region.Id1.ToString(),
                Major = region.Id2?.ToString(),
                Minor = region.Id3?.ToString(),
                RegionState = state
            };

            // Return the new region.
            return regionContent;
        }

        /// <summary>
        /// Converts a BeaconRegionContent to a Region object.
        /// </summary>
        /// <returns>The beacon.</returns>
        /// <param name="beaconContent">Beacon content.</param>
        public static AltBeaconOrg.BoundBeacon.Region ToRegion(BeaconRegionContent regionContent)
        {
            // Create the new beacon.
            var beacon = new AltBeaconOrg.BoundBeacon.Region(
                regionContent.Identifier,
                AltBeaconOrg.BoundBeacon.Identifier.Parse(regionContent.ProximityUniqueIdentifier),
                string.IsNullOrEmpty(regionContent.Major) ? null : AltBeaconOrg.BoundBeacon.Identifier.Parse(regionContent.Major),
                string.IsNullOrEmpty(regionContent.Minor) ? null : AltBeaconOrg.BoundBeacon.Identifier.Parse(regionContent.Minor));

            // Return the new beacon.
            return beacon;
        }
    }
}
