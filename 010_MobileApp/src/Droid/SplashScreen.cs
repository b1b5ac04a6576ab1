/*
 * Launcher activity that shows the splash theme, tints the status bar with the app's primary
 * color, and then hands the launch intent to MainActivity. Any extras on the launching intent are
 * copied into a new intent; if a MainActivity instance already exists, the intent is also passed
 * to its NewIntent before the activity is started. NoHistory and Finish keep the splash screen out
 * of the back stack.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;

namespace MobileApp.Droid
{
    /// <summary>
    /// SingleTop means a relaunch while this activity is on top arrives through OnNewIntent instead
    /// of creating a new instance.
    /// </summary>
    [Activity(MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true, Theme = "@style/Theme.Splash", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, Exported = true)]
    public class SplashScreen : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // SetStatusBarColor needs API 21; the light status bar flag needs API 23.
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                if ((int)Build.VERSION.SdkInt >= 23)
                {
                    int uiOptions = (int)Window.DecorView.SystemUiVisibility;
                    Android.Graphics.Color primaryColor = new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(this, Resource.Color.colorPrimary));
                    // A bright primary color gets dark status bar icons through the LightStatusBar
                    // flag; otherwise the flag is cleared so the icons stay light.
                    if (primaryColor.GetBrightness() > 0.6)
                    {
                        uiOptions |= (int)Android.Views.SystemUiFlags.LightStatusBar;
                    }
                    else
                    {
                        uiOptions &= ~(int)Android.Views.SystemUiFlags.LightStatusBar;
                    }
                    Window.DecorView.SystemUiVisibility = (Android.Views.StatusBarVisibility)uiOptions;
                }
                
                Window.SetStatusBarColor(new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(this, Resource.Color.colorPrimary)));
            }

            using (Intent i = new Intent(this,typeof(MainActivity)))
            {
                if (this.Intent.Extras != null)
                {
                    // Copies the extras of the launching intent onto the intent for MainActivity.
                    i.PutExtras(this.Intent);
                }

                if (MainActivity.Instance != null)
                {
                    // The running MainActivity receives the intent directly, in addition to the
                    // StartActivity call below.
                    MainActivity.Instance.NewIntent(i);
                }

                StartActivity(i);
                OverridePendingTransition(Resource.Animation.fade_in, Resource.Animation.fade_out);
                Finish();
            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // An intent is forwarded only when it carries extras and a MainActivity instance
            // exists.
            if (intent.Extras != null && MainActivity.Instance != null)
            {
                MainActivity.Instance.NewIntent(intent);
            }
        }
    }
}
