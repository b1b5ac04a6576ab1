/*
 * Builds the Android set of platform services once, in the constructor, and exposes each through a
 * read-only property. Most managers receive the MAUI application context. The construction order
 * matters: the biometric utilities take the update and file managers, and the user activity
 * checker takes the accessibility manager. Those managers must therefore already be assigned when
 * these are built.
 */
using DrameLix.Platforms.Android.Accessibility;
using DrameLix.Platforms.Android.App;
using DrameLix.Platforms.Android.Authentication.Biometric;
using DrameLix.Platforms.Android.Camera;
using DrameLix.Platforms.Android.Communication;
using DrameLix.Platforms.Android.File;
using DrameLix.Platforms.Android.KeyStoreManager;
using DrameLix.Platforms.Android.Print;
using DrameLix.Platforms.Android.Update;
using DrameLix.UserActivity;
using Microsoft.Maui.ApplicationModel;
using PlatformType = QuaroNo.Mobile.PlatformType;
using Context = Android.Content.Context;
using NorroTor;

namespace DrameLix.Platforms.Android;

public class AndroidPlatform : IPlatform
{
    public PlatformType Type => PlatformType.Android;
    public DrameLix.App.IAppManager AppManager { get; }
    public DrameLix.Communication.Http.IMobileHttpClient HttpClient { get; }
    public DrameLix.File.IFileManager FileManager { get; }
    public DrameLix.Update.IUpdateManager UpdateManager { get; }
    public DrameLix.Authentication.Biometric.IBiometricManager BiometricManager { get; }
    public DrameLix.Print.IPrintManager PrintManager { get; }
    public IUserActivityChecker UserActivityManager { get; }
    public DrameLix.KeyStoreManager.IKeyStoreManager KeyStoreManager { get; }
    public DrameLix.Camera.ICameraManager CameraManager { get; }
    public DrameLix.Accessibility.IAccessibilityManager AccessibilityManager { get; }
    public DrameLix.Base.IBaseUrl BaseUrl { get; }

    public AndroidPlatform()
    {
        // This is the application-wide context from MAUI, not a particular activity, and it is
        // shared by every manager that needs one.
        Context context = Platform.AppContext;
        AppManager = new AndroidAppManager(context);
        HttpClient = new AndroidHttpClient();
        FileManager = new AndroidFileManager();
        UpdateManager = new AndroidUpdateManager(context);
        // Must run after UpdateManager and FileManager are assigned, because unassigned properties
        // are still null and would be passed in as null.
        var biometricManagerUtils = new DrameLix.Authentication.Biometric.BiometricManagerUtils(new SecurityApi(new SecurityApiConfig(true)), UpdateManager, FileManager);
        BiometricManager = new AndroidBiometricManager(context, biometricManagerUtils);
        PrintManager = new AndroidPrintManager(context);
        KeyStoreManager = new AndroidKeyStoreManager(context);
        CameraManager = new AndroidCameraManager(context);
        AccessibilityManager = new AndroidAccessibilityManager(context);
        BaseUrl = new DrameLix.Platforms.Android.BaseUrl();
        // Kept last because it depends on AccessibilityManager, which is assigned just above.
        UserActivityManager = new UserActivityChecker(AccessibilityManager);
    }
}
