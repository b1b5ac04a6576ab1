namespace MobileApp.Droid.Helpers
{
    /// <summary>
    /// Intend Extras Keys.
    /// </summary>
    public static class IntentExtrasKeys
    {
        /// <summary>
        /// Gets the notification title.
        /// </summary>
        public static string NotificationTitle { get { return "notification_title"; } }

        /// <summary>
        /// Gets the notification message.
        /// </summary>
        public static string NotificationMessage { get { return "notification_message"; } }

        /// <summary>
        /// Gets the remote notification message.
        /// </summary>
        public static string RemoteNotificationMessage { get { return "message"; } }

        /// <summary>
        /// Gets the remote notification item identifier.
        /// </summary>
        public static string RemoteNotificationItemId { get { return "itemId"; } }

        /// <summary>
        /// Gets the remote notification option.
        /// </summary>
        public static string RemoteNotificationOption { get { return "options"; } }
    }
}
