namespace MobileApp.Helpers
{
    /// <summary>
    /// Secure-storage keys, the minimum panel-server software version and the colours and sizes the
    /// pages and models share.
    /// </summary>
    public static class AppConstants
    {
        // Secure-storage keys.
        public const string ServerIP = "ServerIP";
        public const string ServerPort = "ServerPort";
        public const string UserLoginKey = "UserLogin";
        public const string JwtTokenSecureKey = "JwtToken";

        /// <summary>
        /// Lowest panel-server ("pult") software version this app works with; the server sends its
        /// version with the login token.
        /// </summary>
        public const int MIN_PULT_VERSION = 1;

        public const string BackgroundColor = "#f2f2f2";
        public const string BlackHexColor = "#000000";
        public const string BlackColor = "#000000";
        public const string WhiteColor = "#ffffff";
        public const string TransparentColor = "Transparent";
        public const double DefaultFontSize = 18;

        // Request states: new, in progress, finished, other.
        public const string NewRequestColor = "#7fd1b3";
        public const string ProgressRequestColor = "#ffb66f";
        public const string FinishRequestColor = "#373e4a";
        public const string UnknownRequestColor = "#808080";

        // Event and signal colours: alarm (bad), restore (middle), open (good).
        public const string EVENT_COLOR_FOR_ALARM = "#d94437";
        public const string EVENT_COLOR_FOR_RESTORE = "#ffb66f";
        public const string EVENT_COLOR_FOR_OPEN = "#009245";
    }
}
