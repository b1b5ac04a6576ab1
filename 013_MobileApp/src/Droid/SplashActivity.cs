/*
 * Declares the app's launcher activity, shown with the splash theme; all its behaviour comes from
 * SplashActivityBase.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.Core.App;
using System.Runtime;
using Android.Runtime;
using MobileFramework.Droid.Main;
using MobileFramework.DataConfiguration;

namespace MobileApp.Droid
{
    /// <summary>
    /// NoHistory drops this activity from the back stack once it is left, so Back never returns to
    /// the splash screen.
    /// </summary>
    [Activity(Theme = "@style/MobileAppTheme.Splash", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, Icon = "@mipmap/ic_launcher", NoHistory = true)]
    public class SplashActivity : SplashActivityBase
    {
        public SplashActivity() : base() { }
    }
}
