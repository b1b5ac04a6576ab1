/*
 * Gathers the per-platform services behind one interface. Shared code such as
 * IMobileAppGalvelio.MobilePlatform can reach app, HTTP, file, update, biometric, print, activity,
 * key store, camera, accessibility and base URL services through a single object.
 */
using DrameLix.App;
using DrameLix.Authentication.Biometric;
using DrameLix.Base;
using DrameLix.Camera;
using DrameLix.Communication.Http;
using DrameLix.File;
using DrameLix.KeyStoreManager;
using DrameLix.Print;
using DrameLix.UserActivity;
using DrameLix.Update;
using DrameLix.Accessibility;

namespace DrameLix;

using QuaroNo.Mobile;


public interface IPlatform
{
    PlatformType Type { get; }
    IAppManager AppManager { get; }
    IMobileHttpClient HttpClient { get; }
    IFileManager FileManager { get; }
    IUpdateManager UpdateManager { get; }
    IBiometricManager BiometricManager { get; }
    IPrintManager PrintManager { get; }
    IUserActivityChecker UserActivityManager { get; }
    IKeyStoreManager KeyStoreManager { get; }
    ICameraManager CameraManager { get; }
    IAccessibilityManager AccessibilityManager { get; }
    IBaseUrl BaseUrl { get; }
}
