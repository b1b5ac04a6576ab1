// Stand-in for the Xamarin.GooglePlayServices.Basement binding (Android.Gms.Common): the device's Google Play
// services, which the stand-in device has (ANDROID_PLAY_SERVICES=0 takes them away).
using Android.Content;

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context)
            => System.Environment.GetEnvironmentVariable("ANDROID_PLAY_SERVICES") == "0" ? ConnectionResult.ServiceMissing : ConnectionResult.Success;
    }
}
