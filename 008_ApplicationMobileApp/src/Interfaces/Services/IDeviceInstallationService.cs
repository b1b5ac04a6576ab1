/*
 * Supplies device-side push details: a settable token, a support flag, an id and a tagged
 * DeviceInstallation.
 */
using Application.MobileApp.NotificationModels;

namespace Application.MobileApp.Interfaces.Services
{
    public interface IDeviceInstallationService
    {
        string Token { get; set; }

        bool NotificationsSupported { get; }

        string GetDeviceId();

        /// <summary>
        /// Callers may pass no tags; tags is then an empty array.
        /// </summary>
        DeviceInstallation GetDeviceInstallation(params string[] tags);
    }
}
