using Android.App;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace MobileApp.Droid
{
    /// <summary>
    /// The school app's launcher, which NotificationHelper's notifications open: it starts Xamarin.Forms and
    /// loads the school App.
    /// </summary>
    [Activity(Label = "MobileApp", Icon = "@drawable/Icon", Theme = "@style/AppTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
    }
}
