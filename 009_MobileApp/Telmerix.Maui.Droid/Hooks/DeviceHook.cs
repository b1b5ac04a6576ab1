/*
 * Android side of the device service. Static *Intern values written from outside are read here,
 * with the bar heights measured lazily from the activity's theme and resources and divided by the
 * density. Package, calendar, battery, account, brightness, keyboard and alert calls go to Android
 * through the application context or MainActivity.Instance, so those calls need the activity
 * created. ScreenWidth and ScreenHeight return -1 until the sizes are stored.
 */
using Android;
using Android.Accounts;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using MobileApp.Common.Enums;
using MobileApp.Common.Models;
using MobileApp.PlatformsHooks;
using Color = Microsoft.Maui.Graphics.Color;

namespace MobileApp.Platforms.Android.Hooks;

/// <summary>
/// IDeviceHook of the Android head: the screen's sizes, density and orientation that MainActivity and
/// WindowInsetsListener store (the *Intern values), the package's name and version, calendar, battery, accounts,
/// brightness and the system's settings screens, as the Xamarin.Forms generation's Android DeviceHook reads them.
/// </summary>
public class DeviceHook : IDeviceHook
{
    public static int ScreenWidthIntern { get; set; } = -1;

    public static int ScreenHeightIntern { get; set; } = -1;

    /// <summary>
    /// Starts at 1, so a bar height divided before the real density is stored stays in pixels
    /// rather than being divided by zero.
    /// </summary>
    public static float DensityIntern { get; set; } = 1.0f;

    /// <summary>
    /// Left at 0 until stored; FontScale turns that into 1.
    /// </summary>
    public static float FontScaleIntern { get; set; }

    public static int NavigationBarHeightIntern { get; set; }

    public static int StatusBarHeightIntern { get; set; }

    public static int SafeAreaBottomIntern { get; set; }

    public static bool IsLandscapeIntern { get; set; }

    /// <summary>
    /// No store licence check runs in this head: the state stays the one of a check that timed out.
    /// </summary>
    internal static PaidAppState PaidState { get; set; } = PaidAppState.UPDATE_TIMEOUT;

    internal static string PaidStateInfo { get; set; }

    private static Context Context => global::Android.App.Application.Context;

    public static void LogInfoStatic(string text) => global::Android.Util.Log.Info("Telmerix", text);

    public void LogInfo(string text) => LogInfoStatic(text);

    public int ScreenWidth() => ScreenWidthIntern;

    public int ScreenHeight() => ScreenHeightIntern;

    public int NavigationBarHeight()
    {
        this.CheckAndInitializeSizes();
        // Pixels to density-independent units: 240 px at density 3 gives 80.
        return (int)Math.Round(NavigationBarHeightIntern / DensityIntern);
    }

    public int StatusBarHeight()
    {
        this.CheckAndInitializeSizes();
        return (int)Math.Round(StatusBarHeightIntern / DensityIntern);
    }

    public int SafeAreaBottom() => SafeAreaBottomIntern;

    public float Density() => DensityIntern;

    /// <summary>
    /// Values under 0.1, including the unset 0, read as 1.
    /// </summary>
    public float FontScale() => FontScaleIntern < 0.1f ? 1.0f : FontScaleIntern;

    public bool IsLandscape()
    {
        this.CheckAndInitializeSizes();
        return IsLandscapeIntern;
    }

    public string DeviceName() => NotificationHook.DeviceName();

    public string DeviceNameForPushRegistration() => NotificationHook.DeviceNameForNotificationRegistration();

    /// <summary>
    /// The number, a dash and the BuildVersionCodes enum's name for it; a level the enum does not
    /// name shows its number twice.
    /// </summary>
    public string DeviceSubtype() => (int)Build.VERSION.SdkInt + "-" + Build.VERSION.SdkInt;

    public int SdkInt() => (int)Build.VERSION.SdkInt;

    public string AppName() => Context.ApplicationInfo.LoadLabel(Context.PackageManager);

    /// <summary>
    /// Same as Context.PackageName, read through the package manager.
    /// </summary>
    public string AppIdentifier() => Context.PackageManager.GetPackageInfo(Context.PackageName, 0).PackageName;

    public string PackageName() => this.AppIdentifier();

    public string InstalledApplicationBuild() => $"{Context.PackageManager.GetPackageInfo(Context.PackageName, 0).VersionCode}";

    public string InstalledApplicationVersion() => Context.PackageManager.GetPackageInfo(Context.PackageName, 0).VersionName;

    /// <summary>
    /// Every cookie is removed, whatever domains are passed.
    /// </summary>
    public void ClearCookies(params string[] domains) => CookieManager.Instance.RemoveAllCookie();

    public void ResetUserAgent() => throw new NotSupportedException();

    /// <summary>
    /// Adds the events to the first calendar (else calendar 1), in UTC; an event with the same title, start and
    /// end is not added twice. False once a Java call fails (no calendar permission).
    /// </summary>
    public bool InsertEventInCalendar(CalendarEvent[] calendarEventList)
    {
        try
        {
            var cr = MainActivity.Instance.ContentResolver;
            // Calendar 1 is used when the query returns no rows.
            int calId = 1;
            string[] calendarColumnId = new string[] { CalendarContract.Calendars.InterfaceConsts.Id };
            using (var calCursor = cr.Query(CalendarContract.Calendars.ContentUri, calendarColumnId, null, null, null))
            {
                if (calCursor.MoveToFirst())
                {
                    // Takes the _id of the first row of the calendar query.
                    calId = Java.Lang.Integer.ParseInt(calCursor.GetString(calCursor.GetColumnIndexOrThrow("_id")));
                }
            }

            foreach (var calendarEvent in calendarEventList)
            {
                // The caller's events are changed in place to UTC: a Local or Unspecified date is
                // shifted by the device's offset, and a Utc one stays.
                calendarEvent.Date = calendarEvent.Date.ToUniversalTime();
                calendarEvent.DateEnd = calendarEvent.DateEnd.ToUniversalTime();
                var start = DateTimeToLong(calendarEvent.Date);
                // An end not after the start becomes one hour after it: 10:00 to 10:00 is stored
                // as 10:00 to 11:00.
                var end = calendarEvent.DateEnd > calendarEvent.Date ? DateTimeToLong(calendarEvent.DateEnd) : DateTimeToLong(calendarEvent.Date.AddHours(1));
                // The duplicate check looks in all calendars, matches title and exact start and
                // end milliseconds, and ignores deleted rows.
                using (ICursor existing = cr.Query(CalendarContract.Events.ContentUri, calendarColumnId, "title = ? AND dtstart = ? AND dtend = ? AND deleted != 1", new[] { calendarEvent.Title, start.ToString(), end.ToString() }, null))
                {
                    if (existing.Count > 0)
                    {
                        continue;
                    }
                }

                ContentValues eventValues = new ContentValues();
                eventValues.Put(CalendarContract.Events.InterfaceConsts.Title, calendarEvent.Title);
                eventValues.Put(CalendarContract.Events.InterfaceConsts.Description, calendarEvent.Description);
                eventValues.Put(CalendarContract.Events.InterfaceConsts.Dtstart, start);
                eventValues.Put(CalendarContract.Events.InterfaceConsts.Dtend, end);
                eventValues.Put(CalendarContract.Events.InterfaceConsts.EventTimezone, "UTC");
                eventValues.Put(CalendarContract.Events.InterfaceConsts.EventEndTimezone, "UTC");
                eventValues.Put(CalendarContract.Events.InterfaceConsts.CalendarId, calId);
                cr.Insert(CalendarContract.Events.ContentUri, eventValues);
            }
        }
        catch (Java.Lang.Exception)
        {
            // Only Java exceptions reach here; events inserted before the failure stay in the
            // calendar.
            return false;
        }

        return true;
    }

    /// <summary>
    /// Milliseconds since the Unix epoch; the dates are UTC by now, so no offset is added.
    /// </summary>
    private static long DateTimeToLong(DateTime date) => (long)(date - new DateTime(1970, 1, 1)).TotalMilliseconds;

    public int BatteryRemainingChargePercent
    {
        get
        {
            try
            {
                using var filter = new IntentFilter(Intent.ActionBatteryChanged);
                // A null receiver only reads the last sticky battery intent; if there is none, the
                // call on null throws and -1 is returned.
                using var battery = Context.RegisterReceiver(null, filter);
                int level = battery.GetIntExtra(BatteryManager.ExtraLevel, -1);
                int scale = battery.GetIntExtra(BatteryManager.ExtraScale, -1);
                // Scales to percent and rounds down: level 3 of scale 5 gives 60.
                return (int)Math.Floor(level * 100D / scale);
            }
            catch
            {
                return -1;
            }
        }
    }

    public Color DefaultStatusBarColor
    {
        get
        {
            // The app's primary_dark colour resource, copied channel by channel into a MAUI
            // colour.
            var androidColor = new global::Android.Graphics.Color(ContextCompat.GetColor(MainActivity.Instance, Resource.Color.primary_dark));
            return Color.FromRgba(androidColor.R, androidColor.G, androidColor.B, androidColor.A);
        }
    }

    /// <summary>
    /// False below API 26, without asking the PowerManager.
    /// </summary>
    public bool IgnoringBatteryOptimizations => (int)Build.VERSION.SdkInt >= 26 && this.CheckIsEnableBatteryOptimizations(MainActivity.Instance.PackageName);

    /// <summary>
    /// The orientation is read on every call; the bar heights once (the navigation bar height is the action bar's
    /// plus the status bar's).
    /// </summary>
    private void CheckAndInitializeSizes()
    {
        Configuration configuration = MainActivity.Instance.Resources.Configuration;
        if (configuration != null)
        {
            IsLandscapeIntern = configuration.Orientation == global::Android.Content.Res.Orientation.Landscape;
        }

        // 0 marks the heights as not measured, so the theme and resources are read once per
        // process unless the value is stored from outside.
        if (NavigationBarHeightIntern == 0)
        {
            TypedArray actionbarSizeTypedArray = MainActivity.Instance.ApplicationContext.Theme.ObtainStyledAttributes(new int[] { global::Android.Resource.Attribute.ActionBarSize });
            // Action bar size in pixels, e.g. 56 dp at density 3 is 168 px; with a 72 px status
            // bar the stored total is 240 px, which NavigationBarHeight turns into 80.
            NavigationBarHeightIntern = (int)actionbarSizeTypedArray.GetDimension(0, 0);
            // Returns the TypedArray to Android's pool; it is read before this call and not used
            // after.
            actionbarSizeTypedArray.Recycle();
            int resourceId = MainActivity.Instance.Resources.GetIdentifier("status_bar_height", "dimen", "android");
            // Without the status bar resource, the status bar height keeps its stored value and
            // the navigation height is the action bar's alone.
            if (resourceId > 0)
            {
                StatusBarHeightIntern = (int)MainActivity.Instance.Resources.GetDimension(resourceId);
                NavigationBarHeightIntern += StatusBarHeightIntern;
            }
        }
    }

    public bool CheckFont(string font) => AndroidHelper.CheckFont(font);

    /// <summary>
    /// False when no activity handles the address.
    /// </summary>
    public bool OpenIntent(string url)
    {
        Intent intent = Intent.ParseUri(url, IntentUriType.Scheme);
        // Checking for a handler first avoids the ActivityNotFoundException that StartActivity
        // would throw.
        if (intent.ResolveActivity(MainActivity.Instance.PackageManager) != null)
        {
            MainActivity.Instance.StartActivity(intent);
            return true;
        }

        return false;
    }

    public void ForcePortrait() => MainActivity.Instance.RequestedOrientation = ScreenOrientation.Portrait;

    public void ForceLandscape() => MainActivity.Instance.RequestedOrientation = ScreenOrientation.Landscape;

    public bool IsApplicationFinished() => MainActivity.IsApplicationFinished;

    public bool CheckIsEnableBatteryOptimizations(string packageName)
        => ((PowerManager)Context.GetSystemService(Context.PowerService)).IsIgnoringBatteryOptimizations(packageName);

    public void OpenSettingsBatteryOptimizations()
    {
        Intent intent = new Intent();
        // Opens the system list of battery optimization settings, not a screen for this package.
        intent.SetAction(Settings.ActionIgnoreBatteryOptimizationSettings);
        MainActivity.Instance.StartActivity(intent);
    }

    /// <summary>
    /// The link is shared as text (the share sheet offers Facebook where it is installed).
    /// </summary>
    public void ShareToFacebook(string url)
    {
        // No chooser is built: the system picks the app or asks.
        using var intent = new Intent(Intent.ActionSend);
        intent.PutExtra(Intent.ExtraText, url);
        intent.SetType("text/plain");
        MainActivity.Instance.StartActivity(intent);
    }

    public void ForceToolbarItemsRefresh()
    {
    }

    /// <summary>
    /// Always UPDATE_TIMEOUT unless PaidState is set elsewhere in the assembly.
    /// </summary>
    public PaidAppState AppLicensingState() => PaidState;

    public string AppLicensingStateInfo() => PaidStateInfo;

    /// <summary>
    /// The names of the device's accounts, comma-terminated; asks for the contacts and accounts permissions first.
    /// </summary>
    public async Task<string?> DeviceAccounts()
    {
        bool needDelay = false;
        foreach (var permission in new[] { Manifest.Permission.ReadContacts, Manifest.Permission.GetAccounts })
        {
            // Each missing permission is requested on its own with request code 999, and the
            // answer is not awaited.
            if (ContextCompat.CheckSelfPermission(MainActivity.Instance, permission) != Permission.Granted)
            {
                ActivityCompat.RequestPermissions(MainActivity.Instance, new string[] { permission }, 999);
                needDelay = true;
            }
        }

        if (needDelay)
        {
            // One fixed 2 s wait gives the user time to answer; the accounts are read afterwards
            // whether or not the permissions were granted.
            await Task.Delay(2000);
        }

        string accounts = string.Empty;
        // Any failure, such as a refused permission, is swallowed and returns the names gathered
        // so far; two accounts named A and B give "A,B,".
        try
        {
            if (MainActivity.Instance.GetSystemService(Context.AccountService) is AccountManager accountManager)
            {
                foreach (Account account in accountManager.GetAccounts())
                {
                    if (!string.IsNullOrEmpty(account.Name))
                    {
                        accounts += account.Name + ",";
                    }
                }
            }
        }
        catch
        {
        }

        return accounts;
    }

    /// <summary>
    /// The brightness of the activity's window, 0 to 1 (negative: the system's).
    /// </summary>
    public void SetScreenBrightness(float value)
    {
        var window = MainActivity.Instance.Window;
        // CopyFrom keeps the window's other attributes, and assigning Attributes back is what
        // applies the change.
        var layout = new WindowManagerLayoutParams();
        layout.CopyFrom(window.Attributes);
        layout.ScreenBrightness = value;
        window.Attributes = layout;
    }

    public float GetScreenBrightness() => MainActivity.Instance.Window.Attributes.ScreenBrightness;

    public void HideKeyboard()
    {
        // Without a focused view there is no window token, so nothing is hidden.
        var view = MainActivity.Instance?.CurrentFocus;
        if (view != null && MainActivity.Instance.GetSystemService(Context.InputMethodService) is InputMethodManager inputMethodManager)
        {
            inputMethodManager.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }
    }

    /// <summary>
    /// A native alert over the activity; continueAction runs once it is answered.
    /// </summary>
    public void DisplayAlert(string title, string message, Action continueAction)
    {
        // Not cancelable, so back and outside taps do not close it, and continueAction runs only
        // from the Ok button.
        new AlertDialog.Builder(MainActivity.Instance)
            .SetTitle(title)
            .SetMessage(message)
            .SetPositiveButton(Translations.GlobalResources.Ok, (sender, args) => continueAction?.Invoke())
            .SetCancelable(false)
            .Show();
    }
}
