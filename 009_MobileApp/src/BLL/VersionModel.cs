/*
 * Carries an app type and version string for a user, with a flag reporting whether that version is
 * valid.
 */
using System;

namespace MobileApp.BLL
{
    public class VersionModel
    {
        public string AppType { get; set; }
        public string Version { get; set; }
        public long UserID { get; set; }
        public bool IsValid { get; set; }
    }
}
