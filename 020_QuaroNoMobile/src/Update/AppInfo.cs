/*
 * Describes an installed app by name, package and version. It can also unpack a version whose
 * digits are all packed into the major component into separate major, minor, build and revision
 * parts.
 */
using System;

using QuaroNo.Models;
using QuaroNo.Update;

namespace QuaroNo.Mobile.Update
{
    public class AppInfo : ModelBase
    {
        public string VersionName { get; set; }
        public VersionNumber VersionNumber { get; set; }
        public string PackageName { get; set; }
        public string AppName { get; set; }

        public override string ToString()
        {
            return $"VersionName [{VersionName}], VersionNumber [{VersionNumber}], PackageName [{PackageName}], AppName [{AppName}]";
        }

        /// <summary>
        /// Needs VersionNumber to be set. When the major component has five or six digits, its
        /// digits are split into four parts and a new object is returned; the incoming minor, build
        /// and revision values are ignored. Otherwise it changes the existing object in place and
        /// returns that same instance.
        /// </summary>
        public VersionNumber GetNormalizedVersionNumber()
        {
            var major = VersionNumber.Major.ToString();
            var minor = VersionNumber.Minor.ToString();
            var build = VersionNumber.Build.ToString();
            var revision = VersionNumber.Revision.ToString();

            // Six digits split into 1, 2, 2 and 1 digits. For example, 102345 becomes "1", "02",
            // "34" and "5", giving 1.2.34.5.
            if (major.Length == 6)
            {
                revision = major.Substring(5, 1);
                build = major.Substring(3, 2);
                minor = major.Substring(1, 2);
                major = major.Substring(0, 1);

                return new VersionNumber(Convert.ToInt32(major), Convert.ToInt32(minor), Convert.ToInt32(build), Convert.ToInt32(revision));
            }

            // Five digits split into 1, 2, 1 and 1 digits. For example, 10234 becomes 1.2.3.4.
            if (major.Length == 5)
            {
                revision = major.Substring(4, 1);
                build = major.Substring(3, 1);
                minor = major.Substring(1, 2);
                major = major.Substring(0, 1);

                return new VersionNumber(Convert.ToInt32(major), Convert.ToInt32(minor), Convert.ToInt32(build), Convert.ToInt32(revision));
            }

            // Any component left at -1 is set to 0 in the stored VersionNumber itself.
            if (VersionNumber.Major == -1)
            {
                VersionNumber.Major = 0;
            }

            if (VersionNumber.Minor == -1)
            {
                VersionNumber.Minor = 0;
            }

            if (VersionNumber.Build == -1)
            {
                VersionNumber.Build = 0;
            }

            if (VersionNumber.Revision == -1)
            {
                VersionNumber.Revision = 0;
            }

            return VersionNumber;
        }
    }
}
