namespace MobileApp.Common.Enums
{
    /// <summary>
    /// Constants
    /// </summary>
    public enum BeaconRegionState
    {
        /// <summary>
        /// No or unknown state
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Is inside the defined zone
        /// </summary>
        Inside = 1,

        /// <summary>
        /// Is outside the defined zone
        /// </summary>
        Outside = 2
    }
}
