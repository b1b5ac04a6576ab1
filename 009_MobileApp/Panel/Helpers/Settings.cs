namespace MobileApp.Helpers
{
    /// <summary>
    /// The server address the user entered on the settings page (kept in secure storage under
    /// AppConstants.ServerIP and ServerPort); APIHelper builds every request's address from it.
    /// </summary>
    public class Settings
    {
        private static readonly Settings _instance = new Settings();

        private Settings()
        {
        }

        public static Settings getInstance()
        {
            return _instance;
        }

        public string IP { get; set; }

        public string Port { get; set; }
    }
}
