namespace MobileApp.Logic.Platform.Hook
{
    /// <summary>
    /// Network state given from hook
    /// </summary>
    public enum NetworkStatus
    {
        /// <summary>
        /// No connection available
        /// </summary>
        NotReachable,

        /// <summary>
        /// Mobile network
        /// </summary>
        ReachableViaCarrierDataNetwork,

        /// <summary>
        /// Wifi network
        /// </summary>
        ReachableViaWiFiNetwork
    }
}
