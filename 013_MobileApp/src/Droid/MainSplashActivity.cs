/*
 * Declares the app's launcher activity: a portrait splash screen that NoHistory keeps off the back
 * stack, built on SplashActivityBase with MainActivity's type.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MobileFramework.Droid.Main;

namespace MobileApp.Droid
{
    [Activity(Theme = "@style/MobileAppTheme.Splash", MainLauncher = true, Icon = "@mipmap/ic_launcher", NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainSplashActivity : SplashActivityBase
    {
        public MainSplashActivity() : base(typeof(MainActivity))
        {
            // Portrait is locked in code as well as in the attribute, even though MainActivity
            // itself runs in landscape.
            LockRotation = true;
            LockedOrientation = global::Android.Content.Res.Orientation.Portrait;
        }
    }
}
