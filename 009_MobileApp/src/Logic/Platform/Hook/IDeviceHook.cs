namespace MobileApp.Logic.Platform.Hook
{
	using System.Threading.Tasks;
	using MobileApp.Common;
	using MobileApp.Common.Enums;
    using Xamarin.Forms;

    /// <summary>
    /// Interface for device. This classes will be implemented for each device type.
    /// Allows to get common informations.
    /// </summary>
    public interface IDeviceHook
    {
        /// <summary>
        /// Numbers of pixels in width
        /// </summary>
        int ScreenWidth();

        /// <summary>
        /// Numbers of pixels in height
        /// </summary>
        int ScreenHeight();

        /// <summary>
        /// Gets the height of the navigation bar (ios : offset image, android : from bottom)
        /// </summary>
        /// <returns>The number of pixels height from the bottom</returns>
        /// <remarks>
        /// When
        /// iOs: Hieght of the image band to offset
        /// Android: Hieght bar from bottom
        /// </remarks>
        int NavigationBarHeight();

        /// <summary>
        /// Gets the height of the status bar (iOs only yet)
        /// </summary>
        /// <returns>The height of the statusbar from top</returns>
        int StatusBarHeight();

        /// <summary>
        /// Density of the screen (iOs 1, iPhoneRetina 2)
        /// </summary>
        float Density();

        /// <summary>
        /// Gets the font scale (no static data)
        /// </summary>
        float FontScale();

        /// <summary>
        /// Device is in landscape mode
        /// </summary>
        /// <returns>Checking of orientation</returns>
        bool IsLandscape();

        /// <summary>
        /// Gets the name of the device.
        /// ALB-817 - Using DeviceName directly crash the app since xamarin v2.6.6.3
        /// </summary>
        string DeviceName();

        /// <summary>
        /// Gets the name of the device, register to AzureHub.
        /// ALB-817 - Using DeviceName directly crash the app since xamarin v2.6.6.3
        /// </summary>
        string DeviceNameForPushRegistration();

        /// <summary>
        /// Gets the name of the device subtype as "model".
        /// </summary>
        string DeviceSubtype();

        /// <summary>
        /// Gets the sdk int (Android: Api level)
        /// </summary>
        int SdkInt();

        /// <summary>
        /// Gets the name of the install application (visual name)
        /// </summary>
        string AppName();

        /// <summary>
        /// Gets the identifier (for Android: com.vendor.app.name, iOs: vendor.company.appname)
        /// </summary>
        string AppIdentifier();

        /// <summary>
        /// Gets the name of the package installed on the device (like identifier - Android: com.vendor.app.name, iOs: vendor.company.appname).
        /// </summary>
        /// <returns>The package name installed on the device</returns>
        string PackageName();

        /// <summary>
        /// Gets the installed application build.
        /// </summary>
        string InstalledApplicationBuild();

        /// <summary>
        /// Gets the installed application version.
        /// </summary>
        string InstalledApplicationVersion();

        /// <summary>
        /// Clears all cookies
        /// </summary>
        /// <param name="domains">The domains to clean (empty for all)</param>
        void ClearCookies(params string[] domains);

        /// <summary>
        /// Removed custom user agent changes
        /// </summary>
        void ResetUserAgent();
		
		/// <summary>
		/// Inserts the event in the default calendar application (like calendar.app)
		/// </summary>
		/// <param name="calendarEventList">The event list to insert</param>
		/// <returns>A boolean value that describe the result: true if all event inserted, otherwise false</returns>
		bool InsertEventInCalendar(CalendarEvent[] calendarEventList);

		/// <summary>
		/// Changes the top status bar color.
		/// </summary>
		/// <param name="color">The color.</param>
        /// <param name="textDark">Use a dark text</param>
		void ChangeStatusBarColor(Color color, bool textDark);

		/// <summary>
		/// The battery remaining charge percent of the device.
		/// </summary>
		int BatteryRemainingChargePercent { get; }

		/// <summary>
		/// Logs an information.
		/// </summary>
		/// <param name="text">The text.</param>
		void LogInfo(string text);

        /// <summary>
        /// Gets the default color of the status bar. (will be used to check if it was changed)
        /// </summary>
        Color DefaultStatusBarColor { get; }

		/// <summary>
		/// Gets a value indicating whether [device ignoring battery optimizations for application].
		/// </summary>
		/// <returns>
		///   <c>true</c> if [device ignoring battery optimizations for application]; otherwise, <c>false</c>.
		/// </returns>
		bool IgnoringBatteryOptimizations { get; }

		/// <summary>
		/// Checks device font presence.
		/// </summary>
		/// <param name="font">The font name (like : "Lato-Bold").</param>
		/// <returns>A boolean indicator of the font presence</returns>
		bool CheckFont(string font);

		/// <summary>
		/// Opens and Android intent with a given url.
		/// </summary>
		/// <param name="url">The URL.</param>
        /// <returns><c>true</c> if the incoming url was able to display, otherwise <c>false</c></returns>
		bool OpenIntent(string url);

        /// <summary>
        /// Forces the device in portrait mode.
        /// </summary>
        void ForcePortrait();

        /// <summary>
        /// Forces the device in landscape mode.
        /// </summary>
        void ForceLandscape();

        /// <summary>
        /// Determines whether the application is finished (well, if state is/was shwoing closing).
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the application is finished; otherwise, <c>false</c>.
        /// </returns>
        bool IsApplicationFinished();

		/// <summary>
		/// Check the battery optimization for the application setting.
		/// </summary>
		/// <param name="packageName">Name of the package.</param>
		/// <returns>A boolean check indicator. <c>true</c> if it's enabled.</returns>
		bool CheckIsEnableBatteryOptimizations(string packageName);

		/// <summary>
		/// Opens the battery optimizations settings page
		/// </summary>
		void OpenSettingsBatteryOptimizations();

		/// <summary>
		/// Share (simply displays) a link to facebook
		/// </summary>
		/// <param name="url">The url to share.</param>
		void ShareToFacebook(string url);

		/// <summary>
		/// Forces the toolbar items refresh (wihout <c>OnAppearing</c> call).
		/// </summary>
		void ForceToolbarItemsRefresh();

		/// <summary>
		/// Gets the state of the application (server, popups, ...) - mainly it's informations for a paid application install from a store.
		/// </summary>
		/// <returns>A state of the paid application</returns>
		PaidAppState AppLicensingState();

		/// <summary>
		/// Gets the additional state of the application (server, popups, ...) - mainly errors from the licensing check.
		/// </summary>
		/// <returns>The simple string error info</returns>
		string AppLicensingStateInfo();

        /// <summary>
        /// Returns a list of been in the users based on how they are authenticated and registered, try to tell the carrier.
        /// </summary>
        Task<string> DeviceAccounts();
    }
}
