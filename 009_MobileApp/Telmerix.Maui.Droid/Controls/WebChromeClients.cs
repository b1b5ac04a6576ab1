using Android;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;

namespace MobileApp.Platforms.Android.Controls;

/// <summary>
/// The chrome of the head's web views (CustomWebViewHandler) when no geolocation or full screen is asked.
/// </summary>
public class CustomWebChromeClient : WebChromeClient
{
}

/// <summary>
/// The chrome of web views that use the device's location or camera: the page's request is kept while MainActivity
/// asks Android for the permissions (request code 998), and answered in its OnRequestPermissionsResult.
/// </summary>
public class GeoWebChromeClient : CustomWebChromeClient
{
    public static PermissionRequest? LastPermissionRequest { get; set; }

    public static string[]? LastPermissionRequestResources { get; set; }

    public static string[]? LastRequestPermissions { get; set; }

    public static DateTime LastPermissionRequestStartDate { get; set; }

    public override void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
    {
        var permissions = new[] { Manifest.Permission.AccessFineLocation, Manifest.Permission.AccessCoarseLocation };
        var granted = ContextCompat.CheckSelfPermission(MainActivity.Instance, permissions[0]) == global::Android.Content.PM.Permission.Granted;
        if (!granted)
        {
            LastRequestPermissions = permissions;
            ActivityCompat.RequestPermissions(MainActivity.Instance, permissions, 998);
        }

        callback.Invoke(origin, true, false);
    }

    public override void OnPermissionRequest(PermissionRequest request)
    {
        LastPermissionRequest = request;
        LastPermissionRequestResources = request.GetResources();
        LastPermissionRequestStartDate = DateTime.Now;
        LastRequestPermissions = new[] { Manifest.Permission.AccessFineLocation, Manifest.Permission.AccessCoarseLocation, Manifest.Permission.Camera };
        ActivityCompat.RequestPermissions(MainActivity.Instance, LastRequestPermissions, 998);
    }
}

/// <summary>
/// The chrome of web views whose videos may go full screen: the video's view covers the activity, above the page's
/// scroll arrows in portrait (MainActivity sets the bottom margin on each orientation change).
/// </summary>
public class FullScreenEnableWebChromeClient : CustomWebChromeClient
{
    private View? customView;

    private ICustomViewCallback? customViewCallback;

    public static FrameLayout.LayoutParams? LayoutParams { get; private set; }

    public override void OnShowCustomView(View view, ICustomViewCallback callback)
    {
        if (this.customView != null)
        {
            callback.OnCustomViewHidden();
            return;
        }

        LayoutParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        LayoutParams.BottomMargin = Hooks.DeviceHook.IsLandscapeIntern ? 0 : 150;
        this.customView = view;
        this.customViewCallback = callback;
        (MainActivity.Instance.Window.DecorView as ViewGroup)?.AddView(view, LayoutParams);
    }

    public override void OnHideCustomView()
    {
        if (this.customView == null)
        {
            return;
        }

        (MainActivity.Instance.Window.DecorView as ViewGroup)?.RemoveView(this.customView);
        this.customView = null;
        this.customViewCallback?.OnCustomViewHidden();
        this.customViewCallback = null;
    }
}
