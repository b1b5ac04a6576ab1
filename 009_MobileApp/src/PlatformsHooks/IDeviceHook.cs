using MobileApp.PlatformControls;

namespace MobileApp.PlatformsHooks;

using Microsoft.Maui.Graphics;
using MobileApp.Common.Enums;
using MobileApp.Common.Models;
using System.Threading.Tasks;

/// <summary>
/// Device and app information plus platform actions, resolved through DependencyService.
/// </summary>
public interface IDeviceHook
{
    int ScreenWidth();
    int ScreenHeight();
    int NavigationBarHeight();
    int StatusBarHeight();

    int SafeAreaBottom();

    float Density();
    float FontScale();
    bool IsLandscape();
    string DeviceName();
    string DeviceNameForPushRegistration();
    string DeviceSubtype();
    int SdkInt();
    string AppName();
    /// <summary>
    /// Store identifier used to build the store links; may be null.
    /// </summary>
    string AppIdentifier();

    /// <summary>
    /// Package name sent with the store version check.
    /// </summary>
    string PackageName();

    string InstalledApplicationBuild();

    /// <summary>
    /// Installed version sent with the store version check.
    /// </summary>
    string InstalledApplicationVersion();

    void ClearCookies(params string[] domains);

    void ResetUserAgent();

    /// <summary>
    /// Add an event in the calendar of the device but shows the choice of the calendar to the user
    /// </summary>
    /// <param name="calendarEventList">Events to add in the calendar</param>
    bool InsertEventInCalendar(CalendarEvent[] calendarEventList);

    void LogInfo(string text);

    int BatteryRemainingChargePercent { get; }

    Color DefaultStatusBarColor { get; }

    bool IgnoringBatteryOptimizations { get; }

    bool CheckFont(string font);

    bool OpenIntent(string url);

    /// <summary>
    /// Handles the orientation of the screen
    /// </summary>
    void ForcePortrait();

    /// <summary>
    /// Handles the orientation of the screen
    /// </summary>
    void ForceLandscape();

    bool IsApplicationFinished();

    bool CheckIsEnableBatteryOptimizations(string packageName);

    void OpenSettingsBatteryOptimizations();

    void ShareToFacebook(string url);

    void ForceToolbarItemsRefresh();

    /// <summary>
    /// Reports the app's licensing state.
    /// </summary>
    PaidAppState AppLicensingState();

    string AppLicensingStateInfo();

    Task<string?> DeviceAccounts();

    void SetScreenBrightness(float value);

    float GetScreenBrightness();

    void HideKeyboard();

    /// <summary>
    /// Shows an alert and runs continueAction afterwards.
    /// </summary>
    void DisplayAlert(string title, string message, Action continueAction);
}
