using System;
using Microsoft.Maui.Controls;
using MobileApp;
using MobileApp.PlatformsHooks;
using MobileApp.PlatformsHooks.Events;

namespace TelmerixMaui.Hooks
{
    /// <summary>
    /// INotificationHook of the MAUI generation on a machine (the Android head's is Platforms/Android/Hooks'
    /// NotificationHook): the device's pushes go to MessageReceived, one that comes before the app listens held until
    /// AreEventsSet; there is no Firebase, so the device's push token is its own id, handed to the app
    /// (App.OnNotificationRegistered) as Firebase's is on the phone. Toasts are written to the screen, and the
    /// permission is granted.
    /// </summary>
    public class NotificationHook : INotificationHook
    {
        private bool areEventsSet;
        private MessageEventArgs held;

        public event EventHandler<MessageEventArgs> MessageReceived;

        /// <summary>
        /// Set true by the app once it listens: the message held until then is handed on.
        /// </summary>
        public bool AreEventsSet
        {
            get => areEventsSet;
            set
            {
                areEventsSet = value;
                if (value && held != null)
                {
                    var message = held;
                    held = null;
                    MessageReceived?.Invoke(this, message);
                }
            }
        }

        /// <summary>
        /// A push message reaching the device, as the platform's messaging service hands it on: to the app's handlers
        /// of MessageReceived once it listens; before, the latest one is held.
        /// </summary>
        public void OnMessageReceived(string message, string newsId, string options)
        {
            if (AreEventsSet)
            {
                MessageReceived?.Invoke(this, new MessageEventArgs(message, newsId, options));
            }
            else
            {
                held = new MessageEventArgs(message, newsId, options);
            }
        }

        /// <summary>
        /// The device's token (no Firebase here: one derived from the device's id) goes to the app, which registers it with
        /// the push server, as the Android head hands Firebase's; the device reports Android (the engine's device type 2).
        /// </summary>
        public void InitializeNotifications(string code)
        {
            if (!string.IsNullOrEmpty(code))
            {
                App.OnNotificationRegistered(this, new RegisterEventArgs(2, DependencyService.Get<IDeviceHook>().DeviceNameForPushRegistration(), "device-" + MauiDevice.Device.DeviceId));
            }
        }

        public void SendToast(string message)
        {
            MauiDevice.Screen.Print($"[toast] {message}");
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
