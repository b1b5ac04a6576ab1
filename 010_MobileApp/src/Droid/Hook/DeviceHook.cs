/*
 * Supplies Android-specific device facts and actions to shared code. These include device and app
 * identity from Build and PackageManager, screen metrics, calendar inserts, status bar colour,
 * battery state, the account list, sharing and screen brightness. Screen and licensing values live
 * in static properties that other code assigns and this class reads back. Bar heights are measured
 * lazily by CheckAndInitializeSizes the first time they are asked for, while orientation is
 * re-read on every call. Most actions go through MainActivity.Instance, so that activity must
 * exist when they run.
 */
using System;
using System.Threading.Tasks;
using Android;
using Android.Accounts;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Webkit;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using MobileApp.Common.Enums;
using MobileApp.Droid.Helpers;
using MobileApp.Logic.Platform.Hook;
using Xamarin.Facebook;
using Xamarin.Facebook.Share.Model;
using Xamarin.Facebook.Share.Widget;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;
using Uri = Android.Net.Uri;

namespace MobileApp.Droid.Hook
{
    public class DeviceHook : IDeviceHook
    {
        /// <summary>
        /// Screen size in pixels stays -1 until other code assigns it; ScreenWidth and ScreenHeight
        /// return the stored value unchanged.
        /// </summary>
        public static int ScreenWidthIntern { get; set; } = -1;
        public static int ScreenHeightIntern { get; set; } = -1;
        /// <summary>
        /// This is the divisor that turns bar heights from pixels into density-independent units.
        /// The default of 1 leaves pixel values unchanged.
        /// </summary>
        public static float DensityIntern { get; set; } = 1.0f;
        /// <summary>
        /// Stays 0 until assigned; FontScale treats any value below 0.1 as 1.
        /// </summary>
        public static float FontScaleIntern { get; set; }
        /// <summary>
        /// Zero means the height is not yet measured; CheckAndInitializeSizes fills it and then
        /// stops measuring.
        /// </summary>
        public static int NavigationBarHeightIntern { get; set; } = 0;
        public static int StatusBarHeightIntern { get; set; } = 0;
        public static bool IsLandscapeIntern { get; set; } = false;
        /// <summary>
        /// Ensures the window background is replaced only on the first status bar colour change.
        /// </summary>
        static bool InitialWindowDrawableChanged = false;
        /// <summary>
        /// Reported through AppLicensingState, starting as UPDATE_TIMEOUT until some code assigns
        /// another state.
        /// </summary>
        internal static PaidAppState PaidState { get; set; } = PaidAppState.UPDATE_TIMEOUT;
        internal static string PaidStateInfo { get; set; } = null;

        public string DeviceName() => Build.Brand + "_" + Build.Model + "_" + Build.Device;

        public string DeviceNameForPushRegistration() => NotificationHook.DeviceNameForNotificationRegistration();

        /// <summary>
        /// Produces the API level as a number followed by the enum's name for that level, joined by
        /// a dash.
        /// </summary>
        public string DeviceSubtype() => (int)Build.VERSION.SdkInt + "-" + Build.VERSION.SdkInt;

        public int SdkInt() => (int)Build.VERSION.SdkInt;

        public string AppName() => Android.App.Application.Context.ApplicationInfo.LoadLabel(Android.App.Application.Context.PackageManager);

        public string AppIdentifier()
        {
            var packageManager = Android.App.Application.Context.PackageManager;
            return packageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).PackageName;
        }
        public string PackageName() => this.AppIdentifier();

        public string InstalledApplicationBuild()
        {
            // VersionCode is the integer build number, returned here as a string.
            return $"{Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionCode}";
        }

        public string InstalledApplicationVersion() => Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName;

        public int ScreenWidth() => ScreenWidthIntern;

        public int ScreenHeight() => ScreenHeightIntern;

        public int NavigationBarHeight()
        {
            this.CheckAndInitializeSizes();
            // Converts pixels to density-independent units; for example, 210 px at density 2.625
            // gives 80.
            return (int)Math.Round(NavigationBarHeightIntern / DensityIntern);
        }

        public int StatusBarHeight()
        {
            this.CheckAndInitializeSizes();
            return (int)Math.Round(StatusBarHeightIntern / DensityIntern);
        }

        public float Density() => DensityIntern;

        /// <summary>
        /// Guards against an unset FontScaleIntern, which defaults to 0.
        /// </summary>
        public float FontScale() => FontScaleIntern < 0.1f ? 1.0f : FontScaleIntern;

        public bool IsLandscape()
        {
            this.CheckAndInitializeSizes();
            return IsLandscapeIntern;
        }

        public void ClearCookies(params string[] domains)
        {
            // Removes every cookie held by the WebView CookieManager.
            CookieManager.Instance.RemoveAllCookie();
        }

        public void ResetUserAgent()
        {
            throw new NotSupportedException();
        }

        public bool InsertEventInCalendar(Common.CalendarEvent[] calendarEventList)
        {
            try
            {
                var cr = MainActivity.Instance.ContentResolver;

                // Falls back to calendar id 1 when the provider returns no calendars; otherwise
                // the first row's _id is used.
                int calId = 1;
                string[] calendarColumnId = new string[] { CalendarContract.Calendars.InterfaceConsts.Id };
                using (var calCursor = cr.Query(CalendarContract.Calendars.ContentUri, calendarColumnId, null, null, null))
                {
                    if (calCursor.MoveToFirst())
                    {
                        calId = Java.Lang.Integer.ParseInt(calCursor.GetString(calCursor.GetColumnIndexOrThrow("_id")));
                    }
                }

                foreach (var calendarEvent in calendarEventList)
                {
                    // Dates are converted to UTC and written back into the caller's objects, so
                    // this call changes the passed array.
                    calendarEvent.Date = calendarEvent.Date.ToUniversalTime();
                    calendarEvent.DateEnd = calendarEvent.DateEnd.ToUniversalTime();

                    bool eventExist = false;
                    var dateTimeMillisecondStart = DateTimeToLong(calendarEvent.Date);
                    // An end that is not after the start becomes start plus one hour; for example,
                    // 10:00 to 10:00 is stored as 10:00 to 11:00.
                    var dateTimeMillisecondEnd = calendarEvent.DateEnd > calendarEvent.Date ? DateTimeToLong(calendarEvent.DateEnd) : DateTimeToLong(calendarEvent.Date.AddHours(1));

                    // An existing, non-deleted event with the same title, start and end in
                    // milliseconds counts as a duplicate. Calling twice with the same data
                    // therefore inserts each event once.
                    using (ICursor recurringCursor = cr.Query(CalendarContract.Events.ContentUri, calendarColumnId, "title = ? AND dtstart = ? AND dtend = ? AND deleted != 1", new[] { calendarEvent.Title, dateTimeMillisecondStart.ToString(), dateTimeMillisecondEnd.ToString() }, null))
                    {
                        if (recurringCursor.Count > 0)
                        {
                            eventExist = true;
                        }
                    }

                    if (!eventExist)
                    {
                        ContentValues eventValues = new ContentValues();

                        eventValues.Put(CalendarContract.Events.InterfaceConsts.Title, calendarEvent.Title);
                        eventValues.Put(CalendarContract.Events.InterfaceConsts.Description, calendarEvent.Description);
                        eventValues.Put(CalendarContract.Events.InterfaceConsts.Dtstart, dateTimeMillisecondStart);
                        eventValues.Put(CalendarContract.Events.InterfaceConsts.Dtend, dateTimeMillisecondEnd);
                        // Both time zone fields are UTC because the times were converted to UTC
                        // above.
                        eventValues.Put(CalendarContract.Events.InterfaceConsts.EventTimezone, "UTC");
                        eventValues.Put(CalendarContract.Events.InterfaceConsts.EventEndTimezone, "UTC");
                        eventValues.Put(CalendarContract.Events.InterfaceConsts.CalendarId, calId);

                        Android.Net.Uri uri = cr.Insert(CalendarContract.Events.ContentUri, eventValues);
                        long eventID = Java.Lang.Long.ParseLong(uri.LastPathSegment ?? string.Empty);
                    }
                }
            }
            catch (Java.Lang.Exception)
            {
                // Any Java exception from the provider turns into false. Events inserted before
                // the failure stay in the calendar.
                return false;
            }
            return true;
        }

        private long DateTimeToLong(DateTime date)
        {
            // Returns milliseconds since the Unix epoch, the unit the calendar provider stores.
            // The date's Kind is not checked; for example, 1970-01-01 00:00:01 gives 1000.
            return (long)(date - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        public void ChangeStatusBarColor(Color color, bool textDark)
        {
            // Status bar colouring needs API 21; on older versions the method does nothing.
            if ((int)Build.VERSION.SdkInt >= 21 && MainActivity.Instance is Activity)
            {
                if (!InitialWindowDrawableChanged)
                {
                    InitialWindowDrawableChanged = true;
                    // Only the first call swaps the window background to bgSplash.
                    MainActivity.Instance.Window.SetBackgroundDrawable(MainActivity.Instance.GetDrawable(Resource.Drawable.bgSplash));
                }

                // Light status bar icons need API 23. The flag is set for dark text and cleared
                // otherwise, and every other visibility bit is kept.
                if ((int)Build.VERSION.SdkInt >= 23)
                {
                    var flags = (int)MainActivity.Instance.Window.DecorView.SystemUiVisibility;
                    if (textDark)
                    {
                        flags |= (int)SystemUiFlags.LightStatusBar;
                    }
                    else
                    {
                        flags &= ~(int)SystemUiFlags.LightStatusBar;
                    }
                    MainActivity.Instance.Window.DecorView.SystemUiVisibility = (StatusBarVisibility)flags;
                }
                MainActivity.Instance.Window.SetStatusBarColor(AndroidHelper.ConvertToAndroidColor(color));
            }
        }

        public static void LogInfoStatic(string text)
        {
        }

        public void LogInfo(string text)
        {
            LogInfoStatic(text);
        }

        public int BatteryRemainingChargePercent
        {
            get
            {
                try
                {
                    using (var iFilter = new IntentFilter(Intent.ActionBatteryChanged))
                    {
                        // Registering a null receiver for the sticky battery broadcast returns the
                        // last battery intent without subscribing to later updates.
                        using (var battery = Android.App.Application.Context.RegisterReceiver(null, iFilter))
                        {
                            int level = battery.GetIntExtra(BatteryManager.ExtraLevel, -1);
                            int scale = battery.GetIntExtra(BatteryManager.ExtraScale, -1);

                            // The level is scaled to a percentage and floored; for example, level
                            // 37 on scale 50 gives 74. Any exception gives -1.
                            return (int)global::System.Math.Floor(level * 100D / scale);
                        }
                    }
                }
                catch
                {
                    return -1;
                }
            }
        }

        public bool IgnoringBatteryOptimizations
        {
            get
            {
                // Below API 26 this returns false without asking the PowerManager.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
                {
                    PowerManager powerManager = (PowerManager)MainActivity.Instance.GetSystemService(Android.Content.Context.PowerService);
                    string packageName = MainActivity.Instance.PackageName;
                    return powerManager.IsIgnoringBatteryOptimizations(packageName);
                }
                else
                {
                    return false;
                }
            }
        }

        public Color DefaultStatusBarColor
        {
            get
            {
                // Reads the theme's primary_dark colour resource and copies its ARGB components
                // into a Forms color.
                int android_color = ContextCompat.GetColor(MainActivity.Instance, Resource.Color.primary_dark);
                Android.Graphics.Color androidColor = new Android.Graphics.Color(android_color);
                return Color.FromRgba(androidColor.R, androidColor.G, androidColor.B, androidColor.A);
            }
        }

        private void CheckAndInitializeSizes()
        {
            Configuration configuration = MainActivity.Instance.Resources.Configuration;
            if (configuration != null)
            {
                // Orientation is refreshed on every call, while bar heights are measured only
                // while NavigationBarHeightIntern is still zero.
                IsLandscapeIntern = configuration.Orientation == Android.Content.Res.Orientation.Landscape;
            }
            if (NavigationBarHeightIntern == 0)
            {
                // Measurement starts from the theme's action bar size, and the TypedArray is
                // recycled after reading.
                TypedArray actionbarSizeTypedArray = MainActivity.Instance.ApplicationContext.Theme.ObtainStyledAttributes(new int[] { Android.Resource.Attribute.ActionBarSize });
                NavigationBarHeightIntern = (int)actionbarSizeTypedArray.GetDimension(0, 0);
                actionbarSizeTypedArray.Recycle();

                int resourceId = MainActivity.Instance.Resources.GetIdentifier("status_bar_height", "dimen", "android");
                if (resourceId > 0)
                {
                    // The status bar height is added to the action bar height, so
                    // NavigationBarHeightIntern holds both; for example, 147 px plus 63 px gives
                    // 210 px. StatusBarHeightIntern keeps the status bar height alone.
                    NavigationBarHeightIntern += (int)MainActivity.Instance.Resources.GetDimension(resourceId);
                    StatusBarHeightIntern = (int)MainActivity.Instance.Resources.GetDimension(resourceId);
                }
            }
        }

        public bool CheckFont(string font) => AndroidHelper.CheckFont(font);

        public bool OpenIntent(string url)
        {
            // The URL is parsed as an intent URI and started only when some activity can handle
            // it. The return value reports whether an activity was started.
            Intent intent = Intent.ParseUri(url, IntentUriType.Scheme);
            if (intent.ResolveActivity(MainActivity.Instance.PackageManager) != null)
            {
                MainActivity.Instance.StartActivity(intent);
                return true;
            }
            return false;
        }

        public void ForcePortrait()
        {
        }

        public void ForceLandscape()
        {
        }

        public bool IsApplicationFinished() => MainActivity.IsApplicationFinished;


        public bool CheckIsEnableBatteryOptimizations(string packageName)
        {
            // Unlike IgnoringBatteryOptimizations, this has no API level check and asks about any
            // given package through the application context.
            return ((PowerManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.PowerService)).IsIgnoringBatteryOptimizations(packageName);
        }
        public void OpenSettingsBatteryOptimizations()
        {
            Intent intent = new Intent();
            // Opens the system list of battery optimization settings rather than requesting an
            // exemption for this app.
            intent.SetAction(Android.Provider.Settings.ActionIgnoreBatteryOptimizationSettings);
            MainActivity.Instance.StartActivity(intent);
        }

        public void ShareToFacebook(string url)
        {
            var linkContentBuilder = new ShareLinkContent.Builder();
            linkContentBuilder.SetContentUrl(Android.Net.Uri.Parse(url));
            var linkContent = linkContentBuilder.Build();
            var shareDialog = new ShareDialog(MainActivity.Instance);

            // The native Facebook share dialog is used when it can show the link. Otherwise a
            // plain-text send intent carrying the URL is started.
            if (shareDialog.CanShow(linkContent, ShareDialog.Mode.Native))
            {
                shareDialog.Show(linkContent, ShareDialog.Mode.Native);
            }
            else
            {
                using (var intent = new Intent(Android.Content.Intent.ActionSend))
                {
                    // Prepare share 
                    intent.SetType("text/plain");
                    // The fallback intent carries the URL as plain text and is started through
                    // Forms.Context.
                    using (Intent facebookAppIntent = new Intent())
                    {
                        facebookAppIntent.SetAction(Intent.ActionSend);

                        facebookAppIntent.PutExtra(Intent.ExtraText, url);
                        facebookAppIntent.SetType("text/plain");

                        Forms.Context.StartActivity(facebookAppIntent);
                    }
                };
            }
        }

        public void ForceToolbarItemsRefresh()
        {
        }

        public PaidAppState AppLicensingState() => PaidState;

        public string AppLicensingStateInfo() => PaidStateInfo;

        public async Task<string> DeviceAccounts()
        {
            string accounts = string.Empty;
            bool needDelay = false;

            // Permission requests do not wait for the user. The fixed delays below only give the
            // dialog time, so the list may still be empty if access is denied.
            if (ContextCompat.CheckSelfPermission(MainActivity.Instance, Manifest.Permission.ReadContacts)
                != Permission.Granted)
            {
                ActivityCompat.RequestPermissions(MainActivity.Instance, new string[] { Manifest.Permission.ReadContacts }, 999);
                needDelay = true;
                // This delay does not block the calling thread, so the dialog stays usable.
                await Task.Delay(2000);
            }
            if (ContextCompat.CheckSelfPermission(MainActivity.Instance, Manifest.Permission.GetAccounts)
                != Permission.Granted)
            {
                ActivityCompat.RequestPermissions(MainActivity.Instance, new string[] { Manifest.Permission.GetAccounts }, 999);
                needDelay = true;
                await Task.Delay(2000);
            }
            if (needDelay)
            {
                // When any permission was requested, a further 2 s wait comes before reading, so
                // with both missing about 6 seconds pass in total.
                await Task.Delay(2000).ContinueWith(t =>
                {
                    accounts = AccountList();
                });
            }
            else
            {
                accounts = AccountList();
            }
            return accounts;
        }

        private static string AccountList()
        {
            string accounts = string.Empty;
            try
            {
                // Names that are null or empty are skipped. Any exception keeps the names gathered
                // so far, which may be none.
                AccountManager accountManager = (AccountManager)MainActivity.Instance.GetSystemService(Android.Content.Context.AccountService);
                if (accountManager != null)
                {
                    foreach (Android.Accounts.Account account in accountManager.GetAccounts())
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

        public void SetScreenBrightness(float value)
        {
            // https://stackoverflow.com/questions/5292168/how-do-i-change-screen-brightness-in-an-xamarin-forms-android-application
            // Set Activity Screen brightness
            Android.Views.Window window = MainActivity.Instance.Window;
            Android.Views.WindowManagerLayoutParams layout = new WindowManagerLayoutParams();
            // The current attributes are copied first, so assigning them back changes only the
            // brightness.
            layout.CopyFrom(window.Attributes);
            layout.ScreenBrightness = value; // 1 : max
            window.Attributes = layout;
        }

        public float GetScreenBrightness()
        {
            // Returns the window's own brightness override, which stays negative while no override
            // has been set.
            return MainActivity.Instance.Window.Attributes.ScreenBrightness;
        }
    }
}
