using System;
using MobileApp.Logic.Platform.Hook;

namespace Telmerix.Hooks
{
    /// <summary>
    /// INotificationHook on a machine: there is no push service; local notifications and toasts are
    /// written to the console, and the permission is granted.
    /// </summary>
    public class NotificationHook : INotificationHook
    {
        public event EventHandler<RegisterEventArgs> Registered;

        public event EventHandler<MessageEventArgs> MessageReceived;

        public bool AreEventsSet { get; set; }

        /// <summary>
        /// A push message reaching the device, as the platform's messaging service hands it on: to the app's
        /// handlers of MessageReceived.
        /// </summary>
        public void OnMessageReceived(string message, string newsId, string options) => MessageReceived?.Invoke(this, new MessageEventArgs(message, newsId, options));

        public void InitializeNotifications(string code)
        {
        }

        public void SendLocalNotification(string notificationTitle, string notificationMessage, string alertDialogMessage, int? linkedPageId)
        {
            FormsDevice.Screen.Print($"[notification] {notificationTitle}: {notificationMessage}");
        }

        public void SendToast(string message)
        {
            FormsDevice.Screen.Print($"[toast] {message}");
        }

        public void RemovePendingNotifications()
        {
        }

        public bool IsPermissionGranted() => true;

        public void AskPermission()
        {
        }
    }
}
