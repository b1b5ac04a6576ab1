// Stands in for the missing QuaroNo core library: a four-part version number of the app or the device.
using System;
using System.Linq;
using QuaroNo.Models;

namespace QuaroNo.Update
{
    public class VersionNumber : ModelBase
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Build { get; set; }
        /// <summary>
        /// A part the source did not give is -1.
        /// </summary>
        public int Revision { get; set; }

        public VersionNumber()
        {
        }

        public VersionNumber(int major, int minor, int build, int revision)
        {
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
        }

        /// <summary>
        /// Reads "1", "1.2", "1.2.3" or "1.2.3.4"; missing or unreadable parts become -1.
        /// </summary>
        public VersionNumber(string version)
        {
            var parts = (version ?? string.Empty).Split('.')
                .Select(x => int.TryParse(x, out var number) ? number : -1)
                .Concat(Enumerable.Repeat(-1, 4))
                .ToArray();

            Major = parts[0];
            Minor = parts[1];
            Build = parts[2];
            Revision = parts[3];
        }

        public override string ToString()
        {
            return $"{Major}.{Minor}.{Build}.{Revision}";
        }
    }
}
