/*
 * Decides when to ask the user for an app rating and builds the store link for it, counting
 * launches per installed version in Settings.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Resources;
using Xamarin.Forms;

namespace MobileApp.Common
{
    public static class RateHandler
    {
        /// <summary>
        /// Meant to be called once per launch: a version change resets the count to 1, otherwise it
        /// grows by one, and the result is true on exactly one launch.
        /// </summary>
        public static bool ShouldAskRating()
        {
            int launchCount = Settings.AppVersionLaunchCount;
            string oldVersion = Settings.AppVersion;
            string newVersion = DependencyService.Get<IDeviceHook>().InstalledApplicationVersion();

            if (oldVersion != newVersion)
            {
                launchCount = 1;
                Settings.AppVersion = newVersion;
            }
            else
            {
                ++launchCount;
            }

            // The count is saved only up to RatingAlertFrequency; with frequency 3, launches 1 to
            // 3 are saved and the third returns true, then every later launch computes 4 and
            // returns false.
            if (launchCount < LogicState.CurrentDataContent.RatingAlertFrequency + 1)
            {
                Settings.AppVersionLaunchCount = launchCount;
            }

            if (launchCount == LogicState.CurrentDataContent.RatingAlertFrequency)
            { 
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the store page link for the app identifier on iOS or Android; returns null for
        /// other platforms or a null identifier.
        /// </summary>
        public static string GetRateLink()
        {
            string appIdentifier = DependencyService.Get<IDeviceHook>().AppIdentifier();

            if (appIdentifier != null)
            {
                if (Device.RuntimePlatform == Device.iOS && appIdentifier != null)
                {
                    // Opens the App Store review page for this app id.
                    return "itms-apps://itunes.apple.com/app/id" + appIdentifier + "?action=write-review";
                }
                else if (Device.RuntimePlatform == Device.Android && appIdentifier != null)
                {
                    return "https://play.google.com/store/apps/details?id=" + appIdentifier;
                }
            }

            return null;
        }
    }
}
