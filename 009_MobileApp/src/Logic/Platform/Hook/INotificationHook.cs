namespace MobileApp.Logic.Platform.Hook
{
    using System;

    /// <summary>
    /// Interface for local and push notification. This classes will be implemented for each device type.
    /// Allows to get common informations.
    /// </summary>
    public interface INotificationHook
    {
        /// <summary>
        /// Registration event (after initialization)
        /// </summary>
        event EventHandler<RegisterEventArgs> Registered;

        /// <summary>
        /// Message received (not received by default)
        /// </summary>
        event EventHandler<MessageEventArgs> MessageReceived;

        /// <summary>
        /// Initializes the notifications.
        /// </summary>
        /// <param name="code">The code.</param>
        void InitializeNotifications(string code);

        /// <summary>
        /// Indicates that events were registered at device (and also, not send you a second time the events again)
        /// </summary>
        /// <value>
		///   <c>true</c> if are events set; otherwise, <c>false</c>.
        /// </value>
        bool AreEventsSet { get; set; }

		/// <summary>
		/// Sends a local notification.
		/// </summary>
		/// <param name="notificationTitle">The notification title.</param>
		/// <param name="notificationMessage">The notification message.</param>
		/// <param name="alertDialogMessage">In only Ios version : The alert dialog message.</param>
		/// <param name="linkedPageId">The linked page identifier. (URl only for now). Call the URL with open out of app and id in args</param>
		void SendLocalNotification(string notificationTitle, string notificationMessage, string alertDialogMessage, int? linkedPageId);

		/// <summary>
		/// Sends a toast notification.
		/// </summary>
		/// <param name="message">The message.</param>
		void SendToast(string message);

		/// <summary>
		/// Removes the pending notifications.
		/// </summary>
		void RemovePendingNotifications();

		/// <summary>
		/// Determines whether the permission is granted.
		/// </summary>
		/// <returns>
		///   <c>true</c> if the permission is granted; otherwise, <c>false</c>.
		/// </returns>
		bool IsPermissionGranted();

        /// <summary>
        /// Ask permission to display incoming notification
        /// </summary>
		void AskPermission();
    }
}
