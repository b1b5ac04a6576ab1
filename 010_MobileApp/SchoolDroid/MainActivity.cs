using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace MobileApp.Droid
{
    /// <summary>
    /// The school app's launcher, which NotificationHelper's notifications open: it starts Xamarin.Forms and
    /// loads the school App, and registers DownloadManagerReceiver for the downloads MyDownloadManager enqueues.
    /// </summary>
    [Activity(Label = "MobileApp", Icon = "@drawable/Icon", Theme = "@style/AppTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        private readonly DownloadManagerReceiver downloadReceiver = new DownloadManagerReceiver();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            RegisterReceiver(downloadReceiver, new IntentFilter(DownloadManager.ActionDownloadComplete));
            LoadApplication(new App());
        }

        protected override void OnDestroy()
        {
            UnregisterReceiver(downloadReceiver);
            base.OnDestroy();
        }
    }
}
