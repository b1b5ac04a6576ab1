/*
 * Handles checking the store for a newer app version. ShouldCheckVersion tells whether the current
 * content enables the check, IsAnUpdateAvailable asks a web endpoint whether the installed version
 * is current, and GetStoreLink builds the platform's store address for the app. Device details
 * come from the IDeviceHook service.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;

namespace MobileApp
{
    public static class VersionCheckHandler
    {
        /// <summary>
        /// Built again on each access; the TELMERIX_STORE_ROOT environment variable replaces the
        /// default root when it is set.
        /// </summary>
        private static string VersionOnStoreUrl => (Environment.GetEnvironmentVariable("TELMERIX_STORE_ROOT") ?? "https://mobile-api.example") + "/api/v2/fr/Helper/ApplicationVersionOnStore";

        /// <summary>
        /// Reads the flag from LogicState's current content each time, so it reflects whatever
        /// content is loaded at the time of the call.
        /// </summary>
        public static bool ShouldCheckVersion()
        {
            return LogicState.CurrentDataContent.CheckStoreForLatestVersion;
        }

        /// <summary>
        /// Sends the package name, the platform code and the installed version as query parameters,
        /// then reads the response body as text.
        /// </summary>
        public static async Task<bool> IsAnUpdateAvailable()
        {
            string packageName = DependencyService.Get<IDeviceHook>().PackageName();
            // "1" for iOS and "2" for every other platform, Android included.
            string deviceType = Device.RuntimePlatform == Device.iOS ? "1" : "2";
            string installedVersion = DependencyService.Get<IDeviceHook>().InstalledApplicationVersion();
            string url = VersionOnStoreUrl + "?deviceType=" + deviceType + "&packageName=" + packageName + "&versionCheck=" + installedVersion;

            try
            {
                using (var client = new HttpClient())
                {
                    HttpResponseMessage response = await client.GetAsync(url);
                    if (response.IsSuccessStatusCode)
                    {
                        string content = await response.Content.ReadAsStringAsync();
                        // An exact match is needed: a body of "0" gives true, while "1", "0 " or
                        // an empty body give false.
                        return content == "0";
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, such as a network failure, gives false, the same as "no update".
                return false;
            }

            // Reached when the status is not a success code.
            return false;
        }

        /// <summary>
        /// Returns an iOS App Store link or a Google Play link built from the app identifier.
        /// </summary>
        public static string GetStoreLink()
        {
            string appIdentifier = DependencyService.Get<IDeviceHook>().AppIdentifier();
            if (appIdentifier != null)
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    return "itms-apps://itunes.apple.com/app/id" + appIdentifier;
                }
                if (Device.RuntimePlatform == Device.Android)
                {
                    return "https://play.google.com/store/apps/details?id=" + appIdentifier;
                }
            }
            // Returned when the identifier is null or the platform is neither iOS nor Android, so
            // callers must handle null.
            return null;
        }
    }
}
