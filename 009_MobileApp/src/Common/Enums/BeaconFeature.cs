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
        WithBackground = 2
    }
}
