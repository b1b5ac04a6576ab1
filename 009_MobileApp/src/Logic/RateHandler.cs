/*
 * Decides once per installed app version whether to show a rating prompt, and builds the store
 * review link for the current platform.
 */
using MobileApp.PlatformsHooks;
using MobileApp.Resources.Strings;

namespace MobileApp.Logic;

public static class RateHandler
{
    /// <summary>
    /// renvoie true si on doit afficher la demande de notation
    /// </summary>
    public static bool ShouldAskRating()
    {
        var nbLaunch = Settings.AppVersionLaunchCount;
        string previousAppVersion = Settings.AppVersion;
        string currentAppVersion = DependencyService.Get<IDeviceHook>().InstalledApplicationVersion();

        // A version change resets the stored count to 1 and records the new version.
        if (previousAppVersion != currentAppVersion)
        {
            nbLaunch = 1;
            Settings.AppVersion = currentAppVersion;
        }
        else
            nbLaunch++;

        // With RatingAlertFrequency 5 and a stored count of 3, this launch computes 4 and stores
        // it, returning false. The next launch stores 5 and returns true. Later launches compute
        // 6, which is not stored, so the count stays at 5 and the prompt never returns for that
        // version.
        if (nbLaunch < LogicState.CurrentDataContent.RatingAlertFrequency + 1)
            Settings.AppVersionLaunchCount = nbLaunch;

        if (nbLaunch == LogicState.CurrentDataContent.RatingAlertFrequency)
            return true;
        return false;
    }

    public static string? GetRateLink()
    {
        var appIdentifier = DependencyService.Get<IDeviceHook>().AppIdentifier();
        // Returns null when the app identifier is unknown or the platform is neither iOS nor
        // Android.
        if (appIdentifier is not null)
        {
            if (LogicHelper.IsCurrentPlatformiOS)
                return "itms-apps://itunes.apple.com/app/id" + appIdentifier + "?action=write-review";
            else if (LogicHelper.IsCurrentPlatformAndroid)
                return "https://play.google.com/store/apps/details?id=" + appIdentifier;
        }

        return null;
    }
}
