/*
 * Gives each installation a persistent random ID stored in Preferences and reports installations
 * to the API. The call that creates the ID, and the first launch of each new app version, start a
 * background RecordInstallation with the client ID, app version and a device description. Any
 * exception in GetInstallationId is reported to App Center Crashes, and the method then returns
 * null.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using CYVETO.Api.PublicInterface.Models;
using Xamarin.Essentials;

namespace MobileApp.Shared.Helpers
{
    public static class AuditHelper
    {
        public static string GetInstallationId()
        {
            try
            {
                var id = Preferences.Get("installation_id", string.Empty);
                if (string.IsNullOrWhiteSpace(id))
                {
                    id = Guid.NewGuid().ToString();

                    Preferences.Set("installation_id", id);

                    // Runs in the background: the ID is returned without waiting for the API call,
                    // and its outcome is not checked here.
                    Task.Run(() => RecordInstallation(Guid.Parse(id)));
                }
                else if (VersionTracking.IsFirstLaunchForCurrentVersion)
                {
                    // An existing ID is reported again on the first launch after each version
                    // change.
                    Task.Run(() => RecordInstallation(Guid.Parse(id)));
                }
                return id;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        public static async Task RecordInstallation(Guid installationId)
        {
            var model = new ClientInstallationRequest
            {
                ClientIdentifier = Settings.Api.ClientId,
                ClientVersion = VersionTracking.CurrentVersion,
                DeviceDescription = GetDeviceDescription(),
                InstallationId = installationId
            };

            var client = CommonHelper.GetApiClient();
            await client.Post("api/v1/Audit/RecordClientInstall", model);
        }

        private static string GetDeviceDescription()
        {
            // Combines the manufacturer, device name and idiom, with the idiom in parentheses.
            return $"{DeviceInfo.Manufacturer} {DeviceInfo.Name} ({DeviceInfo.Idiom})";
        }
    }
}
