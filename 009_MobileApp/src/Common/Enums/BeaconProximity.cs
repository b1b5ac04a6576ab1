namespace MobileApp.Common.Enums
{
    /// <summary>
    /// Constants
    /// </summary>
    public enum BeaconProximity
    {
        /// <summary>
        /// No or unknown distance to beacon
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// In a range of max 50 cm
        /// </summary>
        Immediate = 1,

        /// <summary>
        /// From 50 cm to 4 metres
        /// </summary>
        Near = 2,

        /// <summary>
        /// Extended limits
        /// </summary>
        Far = 3
    }
}
