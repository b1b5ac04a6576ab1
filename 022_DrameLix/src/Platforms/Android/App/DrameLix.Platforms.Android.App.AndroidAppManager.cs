using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Platform;
using Java.Util;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using DrameLix.App;
using DrameLix.Util;
using AndroidApplication = Android.App.Application;
using AppInfo = Microsoft.Maui.ApplicationModel.AppInfo;
using ResourceManager = Microsoft.Maui.Controls.Compatibility.Platform.Android.ResourceManager;

namespace DrameLix.Platforms.Android.App;

/// <summary>
/// The AppManager for Android.
/// </summary>
public class AndroidAppManager : IAppManager
{
    private const String MEM_KEY_MODAL_WINDOW = "ModalWindow";
    private const String MARKET_URI           = "https://play.google.com/store/apps/details?id={0}";

    private readonly Context _context;

    private Toast? _toast;

    public AndroidAppManager(Context context )
    {
        _context = context;
    }

    /// <summary>
    /// Starts a third party app by package name.
    /// </summary>
    /// <param name="packageName">Package name to start.</param>
    /// <param name="openAppStoreIfUnavailable">Open app store when app is not available.</param>
    /// <returns>True if the app is launched else False.</returns>
    public async Task<Boolean> LaunchApp(String packageName, Boolean openAppStoreIfUnavailable )
    {
        try
        {
            // A null launch intent means the package is not installed or has no launcher activity.
            Intent? intent = GetIntentForApp(packageName);
            if( intent != null )
            {
                return StartActivity(intent);
            }

            if( openAppStoreIfUnavailable )
            {
                return await OpenAppStore(packageName);
            }
        }
        catch
        {
            // Nothing to do
        }

        return false;
    }

    /// <summary>
    /// Check if an app with the specified package name is installed.
    /// </summary>
    /// <param name="packageName">Package name to check.</param>
    /// <returns>True if the app is installed else False</returns>
    public Boolean IsAppInstalled(String packageName)
    {
        try
        {
            if( GetIntentForApp( packageName ) != null )
            {
                return true;
            }
        }
        catch
        {
            // Nothing to do
        }

        return false;
    }

    /// <summary>
    /// Returns true if the application process is in foreground.
    /// </summary>
    /// <returns>true or false</returns>
    public Boolean IsAppInForeground()
    {
        // RunningAppProcesses only lists this app's own processes on recent Android versions,
        // which is enough here because only our package name is matched.
        if( _context.GetSystemService( Context.ActivityService ) is ActivityManager {RunningAppProcesses: { } processes } )
        {
            return processes.Any( x => x.ProcessName == _context.PackageName && x.Importance == Importance.Foreground );
        }
        return false;
    }

    /// <summary>
    /// Opens the device app store for the specified package name.
    /// </summary>
    /// <param name="packageName">Package name to open in app store.</param>
    /// <returns>True if the store is opened else False.</returns>
    public async Task<Boolean> OpenAppStore( String packageName )
    {
        return await OpenDeepLink( String.Format( MARKET_URI, packageName ) );
    }

    /// <summary>
    /// Try to Open the deep link in another application.
    /// This can be (https, tel, etc.).
    /// </summary>
    /// <param name="deepLink">The deep link to open.</param>
    /// <returns>True if the deep link is opened else False.</returns>
    public async Task<Boolean> OpenDeepLink( String deepLink )
    {
        try
        {
            return await Launcher.Default.TryOpenAsync(deepLink);
        }
        catch
        {
            // Nothing to do
        }

        return false;
    }

    /// <summary>
    /// Close the device keyboard
    /// </summary>
    public void CloseKeyboard()
    {
        try
        {
            InputMethodManager? inputMethodManager = _context.GetSystemService(Context.InputMethodService) as InputMethodManager;

            if (_context is global::Android.App.Activity activity)
            {
                inputMethodManager?.HideSoftInputFromWindow(activity.CurrentFocus?.WindowToken,
                    HideSoftInputFlags.None);
                activity.Window?.DecorView.ClearFocus();
            }

            // A modal window kept under this key has its own window token, so the keyboard is
            // hidden for it separately from the activity.
            if (PreferencesUtils.GetObject<Window>(MEM_KEY_MODAL_WINDOW) is { } window)
            {
                inputMethodManager?.HideSoftInputFromWindow(window.DecorView.WindowToken, HideSoftInputFlags.None);
                window.DecorView.ClearFocus();
            }
        }
        catch
        {
            // Nothing to do
        }
    }

    /// <summary>
    /// Opens the application settings page.
    /// </summary>
    /// <returns>True if successful else false</returns>
    public Boolean OpenAppSettings()
    {
        try
        {
            var intent = new Intent("android.settings.APPLICATION_DETAILS_SETTINGS");
            // NewTask is required when starting an activity from a context that may not be an
            // Activity.
            intent.AddFlags(ActivityFlags.NewTask);
            var uri = global::Android.Net.Uri.FromParts("package", AppInfo.PackageName, null);
            intent.SetData(uri);
            _context.StartActivity(intent);
            return true;
        }
        catch
        {
            // Nothing to do
        }

        return false;
    }

    /// <summary>
    /// The device language code.
    /// </summary>
    public String GetDeviceLanguage()
    {
        return Locale.Default.Language;
    }

    /// <summary>
    /// Sets the device language-COUNTRY code
    /// </summary>
    /// <param name="culture">Culture to set the device language to</param>
    public void SetDeviceLanguage(CultureInfo culture)
    {
        String language = culture.TwoLetterISOLanguageName.ToLowerInvariant();
        // The last part of the culture name is used as the country. For "nl-NL" that gives "NL".
        // For a neutral culture such as "nl", it gives "nl".
        String country  = culture.Name.Split( '-', StringSplitOptions.RemoveEmptyEntries ).Last();

        var locale = new Locale(language, country);
        Locale.Default = locale;
        // This only changes the in-memory Configuration. Resources already loaded are not
        // reloaded.
        _context.Resources?.Configuration?.SetLocale(locale);
    }

    /// <summary>
    /// Sets the status bar color and icon color.
    /// </summary>
    /// <param name="color">Color to set the status bar to.</param>
    /// <param name="isDarkColor">Is color provided within the parameter a dark color.</param>
    public void SetStatusBarColor(Microsoft.Maui.Graphics.Color color, Boolean isDarkColor)
    {
        try
        {
            StatusBar.SetColor(color);
            // A dark bar colour needs light icons, so LightContent is chosen.
            StatusBar.SetStyle(isDarkColor ? StatusBarStyle.LightContent : StatusBarStyle.DarkContent );

            if( PreferencesUtils.GetObject<Window>( MEM_KEY_MODAL_WINDOW ) is { } modalWindow )
            {
                if( OperatingSystem.IsAndroidVersionAtLeast( 30 ) )
                {
                    // This is the light-status-bar appearance flag. Passing 0 clears it for dark
                    // colours, and the mask limits the change to that flag.
                    Int32   lightStatusBarsFlag = 0x00000008;
                    modalWindow.InsetsController?.SetSystemBarsAppearance( isDarkColor ? 0 : lightStatusBarsFlag  , lightStatusBarsFlag  );
                }
                else
                {
                    modalWindow.DecorView.SystemUiFlags = isDarkColor ? SystemUiFlags.Visible : SystemUiFlags.LightStatusBar;
                }
            }
        }
        catch
        {
            // Nothing to do
        }
    }

    /// <summary>
    /// Returns the overall screen brightness level or -1.
    /// </summary>
    /// <returns>Brightness level or -1.0f if not available.</returns>
    public Single GetBrightness()
    {
        try
        {
            if( PreferencesUtils.GetObject<Window>( MEM_KEY_MODAL_WINDOW ) is { } modalWindow &&
                modalWindow.Attributes != null )
            {
                // A modal window, when present, takes priority over the activity window. A
                // ScreenBrightness of -1 means the window follows the system setting.
                return modalWindow.Attributes?.ScreenBrightness ?? -1;
            }

            Window? window = Platform.CurrentActivity?.Window;
            if( window?.Attributes != null )
            {
                return window.Attributes?.ScreenBrightness ?? -1;
            }
        }
        catch
        {
            // Nothing to do
        }

        return -1.0f;
    }

    /// <summary>
    /// Sets the overall screen brightness level.
    /// Values between 0.0f and 1.0f are allowed. The level window and modal window.
    /// </summary>
    /// <param name="brightness">Brightness level set (0.0f..1.0f).</param>
    public void SetBrightness(Single brightness)
    {
        try
        {
            Window? window = Platform.CurrentActivity?.Window;
            if( window != null )
            {
                SetBrightness( window, brightness );
            }

            if( PreferencesUtils.GetObject<Window>( MEM_KEY_MODAL_WINDOW ) is { } modalWindow )
            {
                SetBrightness( modalWindow, brightness );
            }
        }
        catch
        {
            // Nothing to do
        }
    }

    /// <summary>
    /// Gets the image resource from the platform.
    /// </summary>
    /// <param name="name">Resource name to retrieve.</param>
    /// <returns>Image resource as byte[] or null.</returns>
    public Byte[]? GetImageResource( String name )
    {
        try
        {
            using var drawable = ResourceManager.GetDrawable( AndroidApplication.Context, name );

            // Only bitmap drawables are supported. Any other type throws on the cast and the
            // method returns null.
            var bitmapDrawable = (BitmapDrawable) drawable;
            using Bitmap? bitmap = bitmapDrawable.Bitmap;

            if( bitmap == null )
            {
                return null;
            }

            using var pngStream = new MemoryStream();
            bitmap.Compress( Bitmap.CompressFormat.Png!, 100, pngStream );

            return pngStream.ToArray();
        }
        catch( Exception )
        {
            // Nothing to do
        }

        return null;
    }
 
    /// <summary>
    /// Shows a platform toast/clipboard message.
    /// </summary>
    /// <param name="message">Message to show</param>
    public void ShowToast( String message )
    {
        // Only the latest toast is kept, so HideToast can cancel just that one.
        _toast = Toast.MakeText( _context, message, ToastLength.Long )!;
        _toast.Show();
    }

    /// <summary>
    /// Hide the toast message if visible.
    /// </summary>
    public void HideToast()
    {
        _toast?.Cancel();
    }

    //
    // Internal declarations
    //

    /// <summary>
    /// Returns the 3rd party app intent.
    /// </summary>
    /// <param name="packageName">Package name to retrieve.</param>
    /// <returns>Intent or null</returns>
    private Intent? GetIntentForApp(String packageName)
    {
        try
        {
            return _context.PackageManager?.GetLaunchIntentForPackage(packageName);
        }
        catch
        {
            // Nothing to do
        }

        return null;
    }

    /// <summary>
    /// Starts a 3rd party app activity.
    /// </summary>
    /// <param name="intent">Intent to start.</param>
    /// <returns>True if the activity is started else False.</returns>
    private Boolean StartActivity(Intent? intent)
    {
        try
        {
            if( intent != null )
            {
                intent.AddFlags(ActivityFlags.NewTask);
                _context.StartActivity( intent );
                return true;
            }
        }
        catch
        {
            // Nothing to do
        }

        return false;
    }

    /// <summary>
    /// Sets the window screen brightness.
    /// </summary>
    /// <param name="window">Window to alter brightness for.</param>
    /// <param name="brightness">Brightness value to set (0.0f..1.0f)</param>
    private static void SetBrightness( Window window, Single brightness )
    {
        // Values outside 0..1 are ignored, including -1, so this cannot reset a window to follow
        // the system brightness.
        if( brightness is >= 0.0f and <= 1.0f )
        {
            if( window?.Attributes != null )
            {
                // The window attributes are copied and then reassigned, because the window applies
                // changed parameters only on assignment.
                var attributes = new WindowManagerLayoutParams();
                attributes.CopyFrom( window.Attributes );
                attributes.ScreenBrightness = brightness;
                window.Attributes           = attributes;
            }
        }
    }
}
