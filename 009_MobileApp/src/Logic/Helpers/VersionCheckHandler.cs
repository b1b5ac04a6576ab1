/*
 * Store-version helpers: a flag in the current data content says whether to check, a remote query
 * reports whether an update exists, and a store link is built from the app identifier for the
 * running platform.
 */
using System.Net.Http.Headers;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Storage;
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Logic.Helpers;
using MobileApp.PlatformsHooks;

namespace MobileApp.Logic.Helpers
{
    public static class VersionCheckHandler
    {
        public static bool ShouldCheckVersion()
        {
            return LogicState.CurrentDataContent.CheckStoreForLatestVersion;
        }

        public static async Task<bool> IsAnUpdateAvailable()
        {
            var packageName = DependencyService.Get<IDeviceHook>().PackageName();
            // The platform is sent as a code: 1 for iOS, 2 for every other platform.
            var deviceType = LogicHelper.IsCurrentPlatformiOS ? "1" : "2";
            var versionCheck = DependencyService.Get<IDeviceHook>().InstalledApplicationVersion();

            // The base address comes from an environment variable when set, otherwise from a fixed
            // default.
            var requestUri = $"{Environment.GetEnvironmentVariable("TELMERIX_STORE_ROOT") ?? "https://app.example"}/api/v2/fr/Helper/ApplicationVersionOnStore?deviceType={deviceType}&packageName={packageName}&versionCheck={versionCheck}";

            try
            {
                using var httpClient = new HttpClient();

                var response = await httpClient.GetAsync(requestUri);

                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    // Only a success status with a body of exactly "0" returns true; other bodies,
                    // failed statuses and exceptions all return false.
                    return result == "0";
                }
            }
            catch (Exception)
            {

            }
            return false;
        }

        public static string? GetStoreLink()
        {
            var appIdentifier = DependencyService.Get<IDeviceHook>().AppIdentifier();

            // Null when the identifier is null or the platform is neither iOS nor Android.
            if (appIdentifier != null)
            {
                if (LogicHelper.IsCurrentPlatformiOS)
                {
                    return "itms-apps://itunes.apple.com/app/id" + appIdentifier;
                }

                if (LogicHelper.IsCurrentPlatformAndroid)
                {
                    return "https://play.google.com/store/apps/details?id=" + appIdentifier;
                }
            }
            return null;
        }
    }
}
