/*
 * Describes a beacon region by its identifiers and current RegionState, with texts for an alert
 * dialog and a notification, stamped with the UTC time of construction. The analytics text and
 * equality follow the same pattern as BeaconContent, keyed on RegionState instead of Proximity.
 */
using System;
using MobileApp.Common.Enums;
using MobileApp.Common.Helper;

namespace MobileApp.Common.ApiContainer
{
    public class BeaconRegionContent : IEquatable<BeaconRegionContent>
    {
        public BeaconRegionContent()
        {
            LastStateUpdate = DateTime.UtcNow;
        }

        public string ContentId { get; set; }

        public string ProximityUniqueIdentifier { get; set; }

        public string Major { get; set; }

        public string Minor { get; set; }

        public string Identifier { get; set; }

        public BeaconRegionState RegionState { get; set; }

        public DateTime LastStateUpdate { get; set; }

        public string AlertDialogMessage { get; set; }

        public string NotificationTitle { get; set; }

        public string NotificationMessage { get; set; }

        public string AnalyticsEventDescription
        {
            get
            {
                // Null or empty parts become "-", so Identifier "Hall", Major "1" and Minor ""
                // give "Identifier: Hall | Major: 1 | Minor: -".
                string identifier = string.IsNullOrEmpty(Identifier) ? "-" : Identifier;
                string major = string.IsNullOrEmpty(Major) ? "-" : Major;
                string minor = string.IsNullOrEmpty(Minor) ? "-" : Minor;
                return "Identifier: " + identifier + " | Major: " + major + " | Minor: " + minor;
            }
        }

        /// <summary>
        /// Identifier, ContentId, the three message texts and LastStateUpdate are ignored, so two
        /// regions differing only in those compare equal.
        /// </summary>
        public bool Equals(BeaconRegionContent other)
        {
            return other != null && (ProximityUniqueIdentifier == other.ProximityUniqueIdentifier &&
                                     Major == other.Major &&
                                     Minor == other.Minor &&
                                     RegionState == other.RegionState);
        }
    }
}
