/*
 * Handles push-notification callbacks from the plugin. On Android, an incoming badge count is
 * applied to the launcher icon through a platform service. Registration, unregistration and errors
 * update the stored flag and pass the token or message to one BaseViewModel, which is created
 * lazily and shared.
 */
namespace MobileApp
{
    using Newtonsoft.Json.Linq;
    using PushNotification.Plugin;
    using PushNotification.Plugin.Abstractions;
    using System.Collections.Generic;
    using System.Linq;
    using Xamarin.Forms;

    public class CrossPushNotificationListener : IPushNotificationListener
    {
        /// <summary>
        /// Static, so every listener instance shares one view model; each callback creates it on
        /// first use instead of a constructor doing so.
        /// </summary>
        private static BaseViewModel _viewModel;

        void IPushNotificationListener.OnMessage(JObject parameters, DeviceType deviceType)
        {
           // With no "badge" key, FirstOrDefault yields a default pair whose Value is null, which
           // the check below skips.
           var badgeCount = parameters.ToObject<Dictionary<string, object>>().FirstOrDefault(x => x.Key == "badge").Value;
            if (badgeCount != null && !string.IsNullOrEmpty(badgeCount.ToString()) && deviceType == DeviceType.Android)
            {
                // DependencyService.Get returns null when no platform implementation is
                // registered, hence the null check.
                IShortcutBadger shortcutBadger = DependencyService.Get<IShortcutBadger>();
                if (shortcutBadger != null)
                {
                    // int.Parse throws on text that is not a whole number; for example, "5" sets
                    // the badge to 5.
                    shortcutBadger.ApplyCount(int.Parse(badgeCount.ToString()));
                }
            }  
        }

        void IPushNotificationListener.OnRegistered(string Token, DeviceType deviceType)
        {
            Settings.IsPushRegistered = true;
            if (_viewModel == null)
            {
                _viewModel = new BaseViewModel();
            }

            _viewModel.SetupDeviceNotification(NotificationAction.Register, Token);

        }

        void IPushNotificationListener.OnUnregistered(DeviceType deviceType)
        {
            Settings.IsPushRegistered = false;
            if (_viewModel == null)
            {
                _viewModel = new BaseViewModel();
            }

            _viewModel.SetupDeviceNotification(NotificationAction.Register, null);
        }

        void IPushNotificationListener.OnError(string message, DeviceType deviceType)
        {
            if (_viewModel == null)
            {
                _viewModel = new BaseViewModel();
            }

            // Logged under the "NOTF" tag with the plugin's message appended.
            _viewModel.LogErrorInSQL("NOTF", string.Format("Push notification error - {0}", message));
        }

        bool IPushNotificationListener.ShouldShowNotification()
        {
            return true;
        }
    }
}
