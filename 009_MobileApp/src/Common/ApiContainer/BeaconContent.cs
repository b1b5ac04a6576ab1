/*
 * Describes one sensed beacon by its identifiers, signal readings and proximity, stamped with the
 * UTC time of construction. Equality looks only at identity and proximity, and a text property
 * formats it for analytics events.
 */
using System;
using MobileApp.Common.Enums;

namespace MobileApp.Common.ApiContainer
{
    public class BeaconContent : IEquatable<BeaconContent>
    {
        public BeaconContent()
        {
            LastStateUpdate = DateTime.UtcNow;
        }

        public string ContentId { get; set; }

        public string Region { get; set; }

        public string Major { get; set; }

        public string Minor { get; set; }

        public int ReceivedSignalStrengthIndicator { get; set; }

        public string ProximityUniqueIdentifier { get; set; }

        public double Accuracy { get; set; }

        public BeaconProximity Proximity { get; set; }

        public DateTime LastStateUpdate { get; set; }

        /// <summary>
        /// Signal strength, accuracy, Region, ContentId and LastStateUpdate are not compared, so
        /// the same beacon with a new Proximity counts as a different value.
        /// </summary>
        public bool Equals(BeaconContent other)
        {
            return other != null && (ProximityUniqueIdentifier == other.ProximityUniqueIdentifier &&
                                     Major == other.Major &&
                                     Minor == other.Minor &&
                                     Proximity == other.Proximity);
        }

        public string AnalyticsEventDescription
        {
            get
            {
                // Null or empty parts print as "-", so Region "A", Major null and Minor "7" give
                // "Region: A | Major: - | Minor: 7".
                string region = string.IsNullOrEmpty(Region) ? "-" : Region;
                string major = string.IsNullOrEmpty(Major) ? "-" : Major;
                string minor = string.IsNullOrEmpty(Minor) ? "-" : Minor;
                return "Region: " + region + " | Major: " + major + " | Minor: " + minor;
            }
        }
    }
}
