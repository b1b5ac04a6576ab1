using Application.MobileApp.Interfaces.Services;
using Application.MobileApp.NotificationModels;

namespace TaskApp
{
    /// <summary>
    /// The platform's device installation: this device's id and the push token its push service gave, as
    /// NotificationRegistrationService sends them to Notification/UpdateNotificationInstallation.
    /// </summary>
    public class DeviceInstallationService : IDeviceInstallationService
    {
        public string Token { get; set; } = FormsDevice.Device.PushToken;

        public bool NotificationsSupported => true;

        public string GetDeviceId() => FormsDevice.Device.DeviceId;

        public DeviceInstallation GetDeviceInstallation(params string[] tags)
        {
            var installation = new DeviceInstallation
            {
                InstallationId = GetDeviceId(),
                Platform = Xamarin.Forms.Device.RuntimePlatform,
                PushChannel = Token
            };

            installation.Tags.AddRange(tags);

            return installation;
        }
    }
}
