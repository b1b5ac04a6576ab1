namespace MobileApp.Common
{
	/// <summary>
	/// Constants for WebView injection
	/// </summary>
	/// <remarks>
	/// Constant for url injection in TelmeRix to trigger a page with an element in a native page (1 or more pages) 
	/// some examples for the url injection (html tagger)
	/// embeddedLink.htm - stay in web view
	/// openPageElement:4 - open page element 4
	/// </remarks>
	public static class WebConst
    {
		/// <summary>
		/// Constant to open a new page to display a specific page element id. Add the element id in the url
		/// </summary>
		public const string OpenTelmerixPageElementId = "OPEN_TELMERIX_PAGE_ELEMENT_ID";

		/// <summary>
		/// Append to the javascript call to say that it should reset the navigation
		/// </summary>
		/// <remarks>
		/// Navigation can be only forward or parallel, not back - forward means one or more different native pages - parallel store it cumulative in a new stack
		/// </remarks>
		public const string OpenTelmerixPageElementWithResetNavigation = "&RESET_NAVIGATION";

		/// <summary>
		/// Constant to trigger a "Add to favorite" - it's send in the url
		/// </summary>
		public const string AddToFavoriteLink = "TELMERIX_ADD_FAVORITE";

		/// <summary>
		/// Constant to link the telmerix user in prefered UI and the injected link
		/// </summary>
		public const string PassUserParametersToUrl = "PASS_USER_PARAMETERS_TO_URL";

		/// <summary>
		/// Constant for the telmerix inject base
		/// </summary>
		public const string InjectBase = "APP_INJECT_";

		/// <summary>
		/// Constant for the telmerix inject user
		/// </summary>
		public const string InjectUserIntoUrl = "APP_INJECT_USER_INTO_URL";

		/// <summary>
		/// Constant for the telmerix inject user-hash
		/// </summary>
		public const string InjectUserHashIntoUrl = "APP_INJECT_USERHASH_INTO_URL";

		/// <summary>
		/// Constant for the telmerix inject device
		/// </summary>
		public const string InjectDeviceIntoUrl = "APP_INJECT_DEVICE_INTO_URL";

		/// <summary>
		/// Constant for the telmerix injecty language
		/// </summary>
		public const string InjectLanguageIntoUrl = "APP_INJECT_LANGUAGE_INTO_URL";

		/// <summary>
		/// Constant for the telmerix inject app-version
		/// </summary>
		public const string InjectAppVersionIntoUrl = "APP_INJECT_APPVERSION_INTO_URL";

		/// <summary>
		/// Constant for the telmerix inject device-type
		/// </summary>
		public const string InjectDeviceTypeIntoUrl = "APP_INJECT_DEVICETYPE_INTO_URL";

		/// <summary>
		/// Constant for the telmerix inject date-hash
		/// </summary>
		public const string InjectDateHashIntoUrl = "APP_INJECT_DATEHASH_INTO_URL";

		/// <summary>
		/// Constant for the telmerix inject session
		/// </summary>
		public const string InjectSessionIntoUrl = "APP_INJECT_SESSION_INTO_URL";

		/// <summary>
		/// Constant for the telmerix inject sellpoint-id
		/// </summary>
		public const string InjectSellPointIntoUrl = "APP_INJECT_SELLPOINT_INTO_URL";

		/// <summary>
		/// Constant for the telmerix inject notification
		/// </summary>
		public const string InjectNotificationIntoUrl = "APP_INJECT_NOTIFICATION_INTO_URL";

		/// <summary>
		/// Constant to transmit to select a contact in the native contact list
		/// </summary>
		public const string SelectContact = "SELECT_CONTACT";
	}
}
