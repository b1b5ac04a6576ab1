/*
 * A water meter's identity, location, size, dial count and flags, with its reading history. The
 * constructor starts Readings empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace CYVETO.Api.PublicInterface.Models
{
    public class WaterMeter
    {
        public WaterMeter()
        {
            Readings = new List<MeterReading>();
        }
        
        public string Reference { get; set; }

        public string Location { get; set; }

        public string SerialNumber { get; set; }

        public string Size { get; set; }

        public int Dials { get; set; }

        public bool SubMeter { get; set; }

        public bool IsUpdatable { get; set; }

        /// <summary>
        /// Returns the reading with the latest Date; readings 120 and 150, with 150 dated later,
        /// give 150. It returns null when Readings is null or empty.
        /// </summary>
        public int? LastReading => Readings?.OrderByDescending(x => x.Date).FirstOrDefault()?.Reading;

        public List<MeterReading> Readings { get; set; }
    }
}
