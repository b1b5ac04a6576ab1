using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using MobileApp;
using MobileApp.Common.Enums;
using MobileApp.Common.Models;
using MobileApp.Logic;
using MobileApp.PlatformsHooks;
using MobileApp.Specific.Common;
using Telmerix.Hooks;

namespace TelmerixMaui.Hooks
{
    /// <summary>
    /// IDeviceHook of the MAUI generation on a machine (the Android head's is Platforms/Android MainActivity's
    /// DeviceHook): a 360 x 640 phone screen, the app's identity from its constants and assembly, calendar
    /// events written as .ics files in the data folder, links opened by the device's launcher, alerts on the
    /// device's screen. There is no battery, no store licence, no device account and a fixed brightness.
    /// </summary>
    public class DeviceHook : IDeviceHook
    {
        private static bool? landscape;
        private static float brightness = 0.5f;

        public int BatteryRemainingChargePercent => 100;

        public Color DefaultStatusBarColor => Colors.Black;

        public bool IgnoringBatteryOptimizations => true;

        public int ScreenWidth() => landscape == true ? 640 : 360;

        public int ScreenHeight() => landscape == true ? 360 : 640;

        public int NavigationBarHeight() => 0;

        public int StatusBarHeight() => 24;

        public int SafeAreaBottom() => LogicHelper.SafeAreaInsetsBottom;

        public float Density() => 1;

        public float FontScale() => 1;

        public bool IsLandscape() => landscape == true;

        public string DeviceName() => Environment.MachineName;

        public string DeviceNameForPushRegistration() => Environment.MachineName;

        public string DeviceSubtype() => RuntimeInformation.OSDescription;

        public int SdkInt() => 33;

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

        public void LogInfo(string text) => Logger.LogInfo(text);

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

            _ = Launcher.Default.OpenAsync(uri);
            return true;
        }

        public void ForcePortrait() => landscape = false;

        public void ForceLandscape() => landscape = true;

        public bool IsApplicationFinished() => false;

        public bool CheckIsEnableBatteryOptimizations(string packageName) => false;

        public void OpenSettingsBatteryOptimizations()
        {
        }

        public void ShareToFacebook(string url) => OpenIntent("https://www.facebook.com/sharer/sharer.php?u=" + Uri.EscapeDataString(url ?? string.Empty));

        public void ForceToolbarItemsRefresh()
        {
        }

        /// <summary>
        /// No store licence can be checked on a machine.
        /// </summary>
        public PaidAppState AppLicensingState() => PaidAppState.CheckError;

        public string AppLicensingStateInfo() => "no store";

        public Task<string> DeviceAccounts() => Task.FromResult(string.Empty);

        public void SetScreenBrightness(float value) => brightness = value;

        public float GetScreenBrightness() => brightness;

        public void HideKeyboard()
        {
        }

        /// <summary>
        /// An alert of the device (outside the app's pages); continueAction runs once it is answered.
        /// </summary>
        public async void DisplayAlert(string title, string message, Action continueAction)
        {
            await MauiDevice.Screen.Ask(title, message, "OK");
            continueAction?.Invoke();
        }
    }
}
