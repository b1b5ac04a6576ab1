namespace MobileApp.Common.Enums
{
    /// <summary>
    /// Constants
    /// </summary>
    public enum BeaconFeature
    {
        /// <summary>
        /// No beacon activated
        /// </summary>
        None = 0,

        /// <summary>
        /// Allows ranging in foreground only
        /// </summary>
        ForegroundOnly = 1,

        /// <summary>
        /// Allows ranging with background activated
        /// </summary>
        WithBackground = 2,

        /// <summary>
        /// The Android head's name for ForegroundOnly: ranged beacons, restarted each time the app resumes
        /// </summary>
        RangedBeacons = ForegroundOnly,

        /// <summary>
        /// The Android head's name for WithBackground: region entries and exits, also in the background
        /// </summary>
        Regions = WithBackground
    }
}
