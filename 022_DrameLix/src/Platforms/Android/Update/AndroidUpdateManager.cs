/*
 * Builds device and app descriptions for update handling from Android build properties, system
 * settings and MAUI AppInfo. Each result is cached in the base class properties CurrentDeviceInfo
 * and CurrentAppInfo, so repeated calls return the same object. RefreshDeviceInfo clears the
 * device cache and rebuilds it. The rooted, emulator and animation helpers each catch every
 * exception and return a fixed fallback instead of failing the whole lookup.
 */
using DrameLix.Update;
using QuaroNo.Mobile.Update;
using DeviceType = QuaroNo.Mobile.Update.DeviceType;
using DeviceInfo = QuaroNo.Mobile.Update.DeviceInfo;
using AppInfo = QuaroNo.Mobile.Update.AppInfo;
using PlatformType = QuaroNo.Mobile.PlatformType;
using Build = Android.OS.Build;
using Settings = Android.Provider.Settings;
using Runtime = Java.Lang.Runtime;
using Context = Android.Content.Context;
using DisplayRotation = Android.Views.DisplayRotation;
using PowerManager = Android.OS.PowerManager;

namespace DrameLix.Platforms.Android.Update;

public class AndroidUpdateManager : AUpdateManager
{
    private readonly Context _context;

    public AndroidUpdateManager(Context context)
    {
        _context = context;
    }

    public override DeviceInfo GetDeviceInfo()
    {
        // Built lazily on first call, then reused until RefreshDeviceInfo clears it.
        if (CurrentDeviceInfo == null)
        {
            // Parsed from the OS release string, such as "13", which is also shown in VersionName.
            var versionNumber = new VersionNumber(Build.VERSION.Release);
            CurrentDeviceInfo = new DeviceInfo
            {
                DeviceType = TargetIdiomToDeviceType(Microsoft.Maui.Devices.DeviceInfo.Idiom),
                Platform = PlatformType.Android,
                DeviceName = Build.Brand + " " + Build.Model,
                UniqueId = Settings.Secure.GetString(_context.ContentResolver, Settings.Secure.AndroidId),
                VersionName = "Android " + Build.VERSION.Release,
                VersionNumber = versionNumber,
                IsRooted = IsDeviceRooted(),
                IsEmulator = IsDeviceEmulator(),
                IsAnimationEnabled = IsAnimationEnabled()
            };
        }

        return CurrentDeviceInfo;
    }

    public override AppInfo GetAppInfo()
    {
        // The same lazy caching as device info applies, but this file has no refresh path for it.
        if (CurrentAppInfo == null)
        {
            CurrentAppInfo = new AppInfo
            {
                VersionName = Microsoft.Maui.ApplicationModel.AppInfo.VersionString,
                VersionNumber = new VersionNumber(Microsoft.Maui.ApplicationModel.AppInfo.BuildString),
                PackageName = Microsoft.Maui.ApplicationModel.AppInfo.PackageName,
                AppName = Microsoft.Maui.ApplicationModel.AppInfo.Name
            };
        }
        return CurrentAppInfo;
    }

    public override void RefreshDeviceInfo()
    {
        // Clearing the cache first is what makes GetDeviceInfo rebuild the info instead of
        // returning the stale instance.
        CurrentDeviceInfo = null;
        GetDeviceInfo();
    }

    /// <summary>
    /// Treats the device as rooted if the su command can be launched at all. Exec throws when no su
    /// binary exists, and that lands in the catch and gives false. The launched process is neither
    /// awaited nor checked.
    /// </summary>
    private static bool IsDeviceRooted()
    {
        try
        {
            Runtime.GetRuntime().Exec("su -c date");
            return true;
        }
        catch
        {
            return false;
        }
    }

    private static bool IsDeviceEmulator()
    {
        try
        {
            // Lowercased so that "Genymotion" and "GENYMOTION" also match. Any exception counts as
            // not an emulator.
            var manufacturer = Build.Manufacturer.ToLower();
            return manufacturer == "unknown" || manufacturer == "genymotion";
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Maps the MAUI idiom to the update device type. Any idiom other than Phone, Tablet or
    /// Desktop, such as TV or Watch, falls back to Phone.
    /// </summary>
    private static DeviceType TargetIdiomToDeviceType(Microsoft.Maui.Devices.DeviceIdiom idiom)
    {
        if (idiom == Microsoft.Maui.Devices.DeviceIdiom.Phone)
        {
            return DeviceType.Phone;
        }
        if (idiom == Microsoft.Maui.Devices.DeviceIdiom.Tablet)
        {
            return DeviceType.Tablet;
        }
        if (idiom == Microsoft.Maui.Devices.DeviceIdiom.Desktop)
        {
            return DeviceType.Desktop;
        }
        return DeviceType.Phone;
    }
    
    private bool IsAnimationEnabled()
    {
        try
        {
            // In power-save mode the method reports true without reading the animation scales.
            if (((PowerManager)_context.GetSystemService(Context.PowerService)).IsPowerSaveMode)
            {
                return true;
            }
            var cr = _context.ContentResolver;
            // Each global scale defaults to 1 when unset. All three must be above 0, so if only
            // AnimatorDurationScale is 0 the result is false.
            var animationEnabled = Settings.Global.GetFloat(cr, Settings.Global.AnimatorDurationScale, 1) > 0f;
            var windowAnimationEnabled = Settings.Global.GetFloat(cr, Settings.Global.WindowAnimationScale, 1) > 0f;
            var transitionAnimationEnabled = Settings.Global.GetFloat(cr, Settings.Global.TransitionAnimationScale, 1) > 0f;
            var isAnimationPresent = animationEnabled && windowAnimationEnabled && transitionAnimationEnabled;
            return isAnimationPresent;
        }
        catch
        {
            // If the settings cannot be read, animations are assumed enabled.
            return true;
        }
        
    }
}
