namespace MobileApp.Common.Enums
{
    /// <summary>
    /// The different Bluetooth statuses
    /// </summary>
    public enum BluetoothStatus
    {
        /// <summary>
        /// The undefined
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Bluetooth enabled
        /// </summary>
        Enabled = 1,

        /// <summary>
        /// Bluetooth disabled
        /// </summary>
        Disabled = 2,

        /// <summary>
        /// Kind of error case
        /// </summary>
        NotAvailable = 3,

        /// <summary>
        /// For older devices located of LowEnergy
        /// </summary>
        LENotAvailable = 4,

        /// <summary>
        /// Permissions are denied by user
        /// </summary>
        Denied = 5,

        /// <summary>
        /// Cause from case xamarin who need it on android - depend of Xamarin.Essentials.Permissions
        /// </summary>
        EnabledForeground = 6,

        /// <summary>
        /// Same as Undefined
        /// </summary>
        Unknown = Undefined
    }
}
