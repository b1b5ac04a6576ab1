using System;
using System.Collections.Generic;
using MobileApp.Logic.Platform.Hook;

namespace Telmerix.Hooks
{
    /// <summary>
    /// INotificationHook on a machine: there is no push service; the device's pushes are handed on as the Android
    /// head's Firebase service hands them (held until the app listens), the device's own push token is handed to
    /// Registered, local notifications and toasts are written to the console, and the permission is granted.
    /// </summary>
    public class NotificationHook : INotificationHook
    {
        private bool areEventsSet;

        /// <summary>
        /// A message that arrived before the app listened, held until AreEventsSet is set to true (the latest only).
        /// </summary>
        private MessageEventArgs held;

        public event EventHandler<RegisterEventArgs> Registered;

        public event EventHandler<MessageEventArgs> MessageReceived;

        public bool AreEventsSet
        {
            get => areEventsSet;
            set
            {
                areEventsSet = value;
                if (areEventsSet && held != null)
                {
                    var message = held;
                    held = null;
                    OnMessageReceived(message.Message, message.NewsId, message.Options);
                }
            }
        }

        /// <summary>
        /// A push reaching the device, read as the head's Firebase messaging service reads it: the notification's text
        /// (else the data's "message"), the linked item ("itemId") and "options".
        /// </summary>
        public void OnPush(IDictionary<string, string> data)
        {
            data.TryGetValue("itemId", out var itemId);
            data.TryGetValue("options", out var options);
            if ((data.TryGetValue("body", out var message) || data.TryGetValue("message", out message)) && !string.IsNullOrEmpty(message))
            {
                OnMessageReceived(message, itemId, options);
            }
        }

        /// <summary>
        /// A push message reaching the device, as the platform's messaging service hands it on: to the app's
        /// handlers of MessageReceived once it listens, held until then.
        /// </summary>
        public void OnMessageReceived(string message, string newsId, string options)
        {
            if (AreEventsSet && MessageReceived != null)
            {
                MessageReceived(this, new MessageEventArgs(message, newsId, options));
            }
            else
            {
                held = new MessageEventArgs(message, newsId, options);
            }
        }

        /// <summary>
        /// The device's push token (no Firebase here: one derived from the device's id) goes to Registered, as the
        /// platform hands Firebase's; the device reports Android (the engine's device type 2).
        /// </summary>
        public void InitializeNotifications(string code)
        {
            if (!string.IsNullOrEmpty(code))
            {
                Registered?.Invoke(this, new RegisterEventArgs(2, Environment.MachineName, "device-" + FormsDevice.Device.DeviceId));
            }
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
