namespace MobileApp.PlatformsHooks
{
    /// <summary>
    /// natives operations for opening the device settings
    /// </summary>
    public interface ISettingsAccessHook
    {
        /// <summary>
        /// Each opens a device settings screen.
        /// </summary>
        void OpenGeneralSettings();
        void OpenNfcSettings();
        void OpenBluetoothSettings();
        void OpenGpsSettings();
        /// <summary>
        /// Reports whether location services are on, without opening settings.
        /// </summary>
        bool IsLocationActivatedOnDevice();
    }
}
