namespace MobileApp.Logic.Platform.Hook
{
	/// <summary>
	/// Provides access to the system settings.
	/// </summary>
	public interface ISettingsAccessHook
    {
		/// <summary>
		/// Opens the general setting page.
		/// </summary>
		void OpenGeneralSettings();

	    /// <summary>
	    /// Opens the NFC setting page.
	    /// </summary>
	    void OpenNfcSettings();

	    /// <summary>
	    /// Opens the bluetooth settings.
	    /// </summary>
	    void OpenBluetoothSettings();

	    /// <summary>
	    /// Opens the settings for the GPS.
	    /// </summary>
	    void OpenGpsSettings();
	}
}
