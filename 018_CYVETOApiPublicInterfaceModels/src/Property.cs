/*
 * A property with a reference, an optional occupier count, a bedroom count, an address and its
 * water meters.
 */
using System.Collections.Generic;

namespace CYVETO.Api.PublicInterface.Models
{
    public class Property
    {
        public string ReferenceNumber { get; set; }
        public int? NumberOfOccupiers { get; set; }

        public byte NumberOfBedrooms { get; set; }
        public Address Address { get; set; }
        public List<WaterMeter> Meters { get; set; }

        /// <summary>
        /// Starts Meters as an empty list, so callers can add meters at once; Address stays null
        /// until set.
        /// </summary>
        public Property()
        {
            Meters = new List<WaterMeter>();
        }
    }
}
