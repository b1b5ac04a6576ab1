using Android.Webkit;
using Xamarin.Essentials;

namespace MobileApp.Droid.Control
{
    /// <summary>
    /// Grants page geolocation once the app holds location-when-in-use permission.
    /// </summary>
    public class GeoWebChromeClient : WebChromeClient
    {
        //
        //    Summary:
        //        Resolve permissions for web application to access device geo location.
        //
        // Parameters:
        //   origin:
        //     approved origin, mean url is running
        //
        //   callback:
        //     a callback to resolve allow gps or not
        public override async void OnGeolocationPermissionsShowPrompt( string origin, GeolocationPermissions.ICallback callback)
        {
            var permissionStatus = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            // Below API 23 permissions are granted at install, so no runtime check is needed. The
            // false argument means the grant is not retained, so the page asks again next time.
            if ((int) global::Android.OS.Build.VERSION.SdkInt < 23 || permissionStatus == PermissionStatus.Granted)
            {
                // This is the success case.
                callback.Invoke(origin, true, false);
                return;
            }

            var status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            if (status == PermissionStatus.Granted)
            {
                callback.Invoke(origin, true, false);
            }
        }

        public override bool OnCreateWindow(global::Android.Webkit.WebView view, bool isDialog, bool isUserGesture, global::Android.OS.Message resultMsg)
        {
            return CustomWebChromeClient.OnCreateWindowTargetSafe(view, isDialog, isUserGesture, resultMsg);
        }
    }
}
