/*
 * Declares app-level platform services: launching other apps or the store, deep links, settings,
 * keyboard, language and status bar, plus image resources, screen brightness and toast messages.
 * Returned tasks report success as a boolean.
 */
using Microsoft.Maui.Graphics;
using System.Threading.Tasks;
using System.Globalization;

namespace DrameLix.App;

public interface IAppManager
{
    /// <summary>
    /// When openAppStoreIfUnavailable is set, the caller asks for the store page to open if the
    /// package cannot be launched.
    /// </summary>
    Task<bool> LaunchApp(string packageName, bool openAppStoreIfUnavailable);
    bool IsAppInstalled(string packageName);
    bool IsAppInForeground();
    Task<bool> OpenAppStore(string packageName);
    Task<bool> OpenDeepLink(string deepLink);
    bool OpenAppSettings();
    void CloseKeyboard();
    string GetDeviceLanguage();
    void SetDeviceLanguage(CultureInfo culture);
    void SetStatusBarColor(Color color, bool isDarkColor);

    byte[] GetImageResource(string name);
    float GetBrightness();
    void SetBrightness(float brightness);
    void ShowToast(string message);
    void HideToast();
}
