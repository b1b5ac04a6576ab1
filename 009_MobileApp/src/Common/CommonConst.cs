namespace MobileApp.Common
{
    /// <summary>
    /// The navigation types are table parse codes: 0 is the left menu and 1 is the grid. In
    /// DateFormat the dashes are literal and MM means month, whereas mm would mean minutes. The
    /// year still follows the calendar of the formatting culture, so pass an invariant culture when
    /// fixed Gregorian output is needed.
    /// </summary>
    public static class CommonConst
    {
        /// <summary>
        /// Table nav parse type : left menu
        /// </summary>
        public const int NavigationTypeLeftMenu = 0;
        /// <summary>
        /// Table nav parse type : grid
        /// </summary>
        public const int NavigationTypeGrid = 1;

        /// <summary>
        /// Date format, used in call with date as parameters
        /// </summary>
        public const string DateFormat = "yyyy-MM-dd";

		#region Google OAuth 2.0 constant

		/// <summary>
		/// Constant for Google OAuth connection (used in SignIn)
		/// </summary>
		/// <remarks>
		/// Look to this site. Google not need of a registred secret: https://github.com/openid/AppAuth-Android/issues/349#issuecomment-565196228
		/// </remarks>
		public const string GoogleSignInScope = "https://www.googleapis.com/auth/userinfo.email";

		/// <summary>
		/// Constant for Google OAuth connection (used in SignIn)
		/// </summary>
		public const string GoogleSignInAuthorizeUrl = "https://accounts.google.com/o/oauth2/v2/auth";

		/// <summary>
		/// Constant for Google OAuth connection (used in SignIn)
		/// </summary>
		public const string GoogleSignInAccessTokenUrl = "https://www.googleapis.com/oauth2/v4/token";

		/// <summary>
		/// Constant for Google OAuth connection (used in SignIn)
		/// </summary>
		public const string GoogleSignInUserInfoUrl = "https://www.googleapis.com/oauth2/v1/userinfo";

		/// <summary>
		/// Constant for Google OAuth connection (used in SignIn)
		/// </summary>
		/// <remarks>
		/// According to other site on many example forum, it have been found that the custom URL "https://blank.org" is often used in mobile application authentication flow.
		/// </remarks>
		public const string GoogleSignInRedirectUrl = "https://blank.org";

        /// <summary>
        /// Constant for Syncfusion, waiting for data agreement
        /// </summary>
        public const string SyncfusionLicense = "SYNCFUSION_LICENSE_KEY_PLACEHOLDER";

		#endregion
	}
}
