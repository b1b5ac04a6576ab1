using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using MobileApp;
using MobileApp.Common;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Specific.Common;
using Xamarin.Forms;

namespace Telmerix.Hooks
{
    /// <summary>
    /// IDeviceHook on a machine (the Android head's is 010 Droid/Hook/DeviceHook.cs): the screen is
    /// the one Xamarin.Forms reports (a 360 x 640 phone until then), the app's identity comes from its
    /// constants and assembly, calendar events are written as .ics files in the data folder and links
    /// are opened through Xamarin.Forms. There is no battery, no store licence and no device account.
    /// </summary>
    public class DeviceHook : IDeviceHook
    {
        private static bool? landscape;

        public int BatteryRemainingChargePercent => 100;

        public Color DefaultStatusBarColor => Color.Black;

        public bool IgnoringBatteryOptimizations => true;

        public int ScreenWidth() => (int)ScreenSize().Width;

        public int ScreenHeight() => (int)ScreenSize().Height;

        public int NavigationBarHeight() => 0;

        public int StatusBarHeight() => 24;

        public float Density()
        {
            try
            {
                return (float)Device.Info.ScalingFactor;
            }
            catch (InvalidOperationException)
            {
                return 1;
            }
        }

        public float FontScale() => 1;

        public bool IsLandscape() => landscape ?? ScreenSize().Width > ScreenSize().Height;

        public string DeviceName() => Environment.MachineName;

        public string DeviceNameForPushRegistration() => Environment.MachineName;

        public string DeviceSubtype() => RuntimeInformation.OSDescription;

        /// <summary>
        /// The Android API level the Android-only branches compare with (Android 13); 0 elsewhere.
        /// </summary>
        public int SdkInt() => Device.RuntimePlatform == Device.Android ? 33 : 0;

        public string AppName() => SpecificCommonConstants.ApplicationName;

        /// <summary>
        /// The package the customer's app is installed under, as its store knows it (ch.telrevio.app and its id).
        /// </summary>
        public string AppIdentifier() => "ch.telrevio.app" + SpecificCommonConstants.ApplicationId;

        public string PackageName() => AppIdentifier();

        public string InstalledApplicationBuild() => typeof(App).Assembly.GetName().Version.Revision.ToString();

        public string InstalledApplicationVersion()
        {
            var version = typeof(App).Assembly.GetName().Version;
            return version.Major + "." + version.Minor + "." + version.Build;
        }

        public void ClearCookies(params string[] domains)
        {
        }

        public void ResetUserAgent()
        {
        }

        /// <summary>
        /// Writes each event as an iCalendar file under calendar/ in the data folder.
        /// </summary>
        public bool InsertEventInCalendar(CalendarEvent[] calendarEventList)
        {
            if (calendarEventList == null || calendarEventList.Length == 0)
            {
                return false;
            }

            foreach (var calendarEvent in calendarEventList)
            {
                CalendarFile.Write(PortableStorage.DataDirectory, calendarEvent.Title, calendarEvent.Description, calendarEvent.Date, calendarEvent.DateEnd);
            }

            return true;
        }

        public void ChangeStatusBarColor(Color color, bool textDark)
        {
        }

        public void LogInfo(string text)
        {
            Logger.LogInfo(text);
        }

        /// <summary>
        /// A font the app bundles: a file of its assets.
        /// </summary>
        public bool CheckFont(string font) => File.Exists(Path.Combine(PortableStorage.AssetsDirectory, font ?? string.Empty));

        public bool OpenIntent(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                return false;
            }

            Device.OpenUri(uri);
            return true;
        }

        public void ForcePortrait()
        {
            landscape = false;
        }

        public void ForceLandscape()
        {
            landscape = true;
        }

        public bool IsApplicationFinished() => false;

        public bool CheckIsEnableBatteryOptimizations(string packageName) => false;

        public void OpenSettingsBatteryOptimizations()
        {
        }

        public void ShareToFacebook(string url)
        {
            OpenIntent("https://www.facebook.com/sharer/sharer.php?u=" + Uri.EscapeDataString(url ?? string.Empty));
        }

        public void ForceToolbarItemsRefresh()
        {
        }

        /// <summary>
        /// No store licence can be checked on a machine.
        /// </summary>
        public PaidAppState AppLicensingState() => PaidAppState.CheckError;

        public string AppLicensingStateInfo() => "no store";

        public Task<string> DeviceAccounts() => Task.FromResult(string.Empty);

        private static Size ScreenSize()
        {
            try
            {
                var size = Device.Info.ScaledScreenSize;
                return size.Width > 0 ? size : new Size(360, 640);
            }
            catch (InvalidOperationException)
            {
                return new Size(360, 640);
            }
        }
    }
}
