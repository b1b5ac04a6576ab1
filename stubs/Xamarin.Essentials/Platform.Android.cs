// Stands in for Xamarin.Essentials 1.8.1's Android platform members: Platform.Init, which an Android head calls
// with its activity, and OnRequestPermissionsResult, which the activity hands its permission results to. The
// stand-in device answers a permission request at once (Permissions.RequestAsync), so no request waits here.
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle) => CurrentActivity = activity;

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
