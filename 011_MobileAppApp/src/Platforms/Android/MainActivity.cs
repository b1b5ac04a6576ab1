using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using DrameLix.Util;
using MobileApp.Shared.Configuration;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.InternalCommunication.App;
using MobileApp.Shared.Models.Startup;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Utils;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Enums;
using Uri = Android.Net.Uri;

namespace MobileApp.App;

/// <summary>
/// The app's activity: opens the app's window, and takes the links the bank sends back to the app
/// (StartupConstants): a third party's request (XS2A), a partner's log-in (Conectus), itsme coming
/// back from an enrolment, an onboarding or a signing.
/// </summary>
[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop,
    ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
[IntentFilter([Intent.ActionView], Categories = [Intent.CategoryDefault, Intent.CategoryBrowsable], DataScheme = StartupConstants.URI_SCHEME_HTTPS, DataHost = StartupConstants.URI_HOST_SIGN_VDK_BE)]
[IntentFilter([Intent.ActionView], Categories = [Intent.CategoryDefault, Intent.CategoryBrowsable], DataScheme = StartupConstants.URI_SCHEME_HTTPS, DataHost = StartupConstants.URI_HOST_TPP_VDK_BE)]
[IntentFilter([Intent.ActionView], Categories = [Intent.CategoryDefault, Intent.CategoryBrowsable], DataScheme = StartupConstants.URI_SCHEME_HTTPS, DataHost = StartupConstants.URI_HOST_CONECTUS)]
public class MainActivity : MauiAppCompatActivity
{
    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        // Started from the launcher, the app is in its normal mode; a link it is opened with sets another.
        PreferencesUtils.Set(AppConstants.MEM_KEY_STARTUP_MODUS, StartupModus.Normal);
        ReceiveLink(Intent?.Data, false);
    }

    /// <summary>
    /// A link opened while the app runs.
    /// </summary>
    protected override void OnNewIntent(Intent intent)
    {
        base.OnNewIntent(intent);
        ReceiveLink(intent?.Data, true);
    }

    /// <summary>
    /// Keeps what the link carries where the app reads it. A third party's request and a partner's
    /// log-in start the app in their mode (the app restarts when it runs); itsme's answer goes on with
    /// the enrolment, onboarding or signing under way.
    /// </summary>
    private static void ReceiveLink(Uri link, bool appRunning)
    {
        var path = link?.Path ?? string.Empty;
        if (path.StartsWith(StartupConstants.URI_PATH_XS2A_INTENT) || path.StartsWith(StartupConstants.URI_PATH_XS2A_PRO_INTENT))
        {
            StartIn(StartupModus.Xs2a, AppConstants.MEM_KEY_XS2A_DATA, new Xs2aIntentDataModel { ScaSessionToken = link.GetQueryParameter(StartupConstants.URI_QUERY_XS2A_TOKEN) }, appRunning);
        }
        else if (path.StartsWith(StartupConstants.URI_PATH_CONECTUS_INTENT_GOOGLE))
        {
            StartIn(StartupModus.Conectus, AppConstants.MEM_KEY_CONECTUS_DATA, new ConectusIntentDataModel { Token = link.GetQueryParameter(StartupConstants.URI_QUERY_CONECTUS_TOKEN) }, appRunning);
        }
        else if (appRunning && (path.StartsWith(StartupConstants.URI_PATH_ITSME_INTENT) || path.StartsWith(StartupConstants.URI_PATH_DIRECT_ITSME_INTENT)))
        {
            var itsme = new ItsMeIntentDataModel { ReferenceId = link.GetQueryParameter(StartupConstants.URI_QUERY_ITSME_ID), Action = link.GetQueryParameter(StartupConstants.URI_QUERY_ITSME_ACTION) };
            if (itsme.Action == StartupConstants.ITSME_ACTION_REGISTRATION_MOBILE || path.EndsWith(StartupConstants.URI_PATH_ITSME_INTENT_REGISTRATION))
            {
                DependencyUtils.GetDependency<IRegistrationManager>().ContinueAfterItsme(itsme);
            }
            else if (itsme.Action == StartupConstants.ITSME_ACTION_IDENTIFICATION_MOBILE || path.EndsWith(StartupConstants.URI_PATH_ITSME_INTENT_ONBOARDING))
            {
                DependencyUtils.GetDependency<IOnboardingManager>().ContinueAfterItsme(itsme);
            }
            else if ((itsme.Action == StartupConstants.ITSME_ACTION_SIGN || path.EndsWith(StartupConstants.URI_PATH_ITSME_INTENT_SIGN))
                     && Enum.TryParse(PreferencesUtils.GetString(AppConstants.MEM_KEY_SCA_SIGN_TYPE), out ScaSignType signType))
            {
                _ = DependencyUtils.GetDependency<IScaSignProcessor>().FinishItsmeSigning(signType, itsme.ReferenceId);
            }
        }
    }

    private static void StartIn(StartupModus modus, string dataKey, object data, bool appRunning)
    {
        PreferencesUtils.Set(dataKey, data);
        PreferencesUtils.Set(AppConstants.MEM_KEY_STARTUP_MODUS, modus);
        DependencyUtils.GetDependency<ILoginManager>().StartupMode = modus;
        if (appRunning)
        {
            PreferencesUtils.Set(AppConstants.MEM_KEY_ALLOW_RESTART_UNIVERSAL_LINK, true);
            InternalCommunicationUtil.Trigger(new RestartEvent(false));
        }
    }
}
