using System.Globalization;
using DrameLix;
using DrameLix.Accessibility;
using DrameLix.App;
using DrameLix.Authentication.Biometric;
using DrameLix.Base;
using DrameLix.Camera;
using DrameLix.Communication.Http;
using DrameLix.File;
using DrameLix.KeyStoreManager;
using DrameLix.Platforms.Android.Communication;
using DrameLix.Print;
using DrameLix.Update;
using DrameLix.UserActivity;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using QuaroNo.Mobile;
using QuaroNo.Update;
using AppInfo = QuaroNo.Mobile.Update.AppInfo;
using DeviceInfo = QuaroNo.Mobile.Update.DeviceInfo;
using DeviceType = QuaroNo.Mobile.Update.DeviceType;

namespace BankApp;

/// <summary>
/// This device as the bank app's framework sees it (the phone's AndroidPlatform, on the console device): the app's
/// own HTTP transport, files in the app's folder, the key store in secure storage, no biometric sensor, no camera,
/// no printer, no screen reader, and no other apps but what the device prints.
/// </summary>
public class DevicePlatform : IPlatform
{
    public DevicePlatform()
    {
        UserActivityManager = new UserActivityChecker(AccessibilityManager);
    }

    public PlatformType Type => PlatformType.Android;
    public IAppManager AppManager { get; } = new DeviceAppManager();
    public IMobileHttpClient HttpClient { get; } = new AndroidHttpClient();
    public IFileManager FileManager { get; } = new DeviceFileManager();
    public IUpdateManager UpdateManager { get; } = new DeviceUpdateManager();
    public IBiometricManager BiometricManager { get; } = new NoBiometrics();
    public IPrintManager PrintManager => null;
    public IUserActivityChecker UserActivityManager { get; }
    public IKeyStoreManager KeyStoreManager { get; } = new DeviceKeyStore();
    public ICameraManager CameraManager => null;
    public IAccessibilityManager AccessibilityManager { get; } = new NoScreenReader();
    public IBaseUrl BaseUrl => null;
}

/// <summary>
/// No other app is installed here: deep links and the store go to the device's launcher, which prints them.
/// </summary>
public class DeviceAppManager : IAppManager
{
    public async Task<bool> LaunchApp(string packageName, bool openAppStoreIfUnavailable) => openAppStoreIfUnavailable && await OpenAppStore(packageName);
    public bool IsAppInstalled(string packageName) => false;
    public bool IsAppInForeground() => true;
    public Task<bool> OpenAppStore(string packageName) => OpenDeepLink($"market://details?id={packageName}");
    public Task<bool> OpenDeepLink(string deepLink) => Launcher.Default.TryOpenAsync(new Uri(deepLink));
    public bool OpenAppSettings() { Microsoft.Maui.ApplicationModel.AppInfo.ShowSettingsUI(); return true; }
    public void CloseKeyboard() { }
    public string GetDeviceLanguage() => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
    public void SetDeviceLanguage(CultureInfo culture) => CultureInfo.CurrentUICulture = culture;
    public void SetStatusBarColor(Microsoft.Maui.Graphics.Color color, bool isDarkColor) { }
    public byte[] GetImageResource(string name) => null;
    public float GetBrightness() => -1;
    public void SetBrightness(float brightness) { }
    public void ShowToast(string message) => MauiDevice.Screen.Print($"[toast] {message}");
    public void HideToast() { }
}

/// <summary>
/// The app's private storage: its data folder on the device.
/// </summary>
public class DeviceFileManager : IFileManager
{
    private static string PathOf(string fileName) => Path.Combine(FileSystem.Current.AppDataDirectory, fileName);

    public Stream ReadFileFromPrivateStorage(string fileName) => new MemoryStream(File.ReadAllBytes(PathOf(fileName)));

    public void StoreFileIntoPrivateStorage(Stream fileStream, string fileName, bool overwriteIfExists)
    {
        using var file = new FileStream(PathOf(fileName), overwriteIfExists ? FileMode.Create : FileMode.CreateNew, FileAccess.Write);
        fileStream.CopyTo(file);
    }

    public void DeleteFileFromPrivateStorage(string fileName)
    {
        if (!File.Exists(PathOf(fileName)))
        {
            throw new FileNotFoundException($"File '{fileName}' does not exist.", fileName);
        }

        File.Delete(PathOf(fileName));
    }

    public bool FileExistsPrivateStorage(string fileName) => File.Exists(PathOf(fileName));

    public List<string> GetFilesInPrivateStorage() => Directory.GetFiles(FileSystem.Current.AppDataDirectory).Select(Path.GetFileName).ToList();

    public List<string> GetFilesInPrivateStorage(GetFileFilter filter) => FileFilter.FilterFiles(GetFilesInPrivateStorage(), filter);

    public void RenameFileFromPrivateStorage(string oldName, string newName) => File.Move(PathOf(oldName), PathOf(newName));

    /// <summary>
    /// "Save as": the file goes to the device's cache folder and opens there (the device prints it).
    /// </summary>
    public async Task<bool> OpenFileFromStream(Stream fileStream, string fileName, bool overwriteIfExists, bool throwException = true)
    {
        try
        {
            var path = Path.Combine(FileSystem.Current.CacheDirectory, fileName);
            using (var file = new FileStream(path, overwriteIfExists ? FileMode.Create : FileMode.CreateNew, FileAccess.Write))
            {
                await fileStream.CopyToAsync(file);
            }

            return await Launcher.Default.OpenAsync(new OpenFileRequest(fileName, new ReadOnlyFile(path)));
        }
        catch (IOException) when (!throwException)
        {
            return false;
        }
    }
}

/// <summary>
/// This device and the app as the device reports them; the unique id is the device's own, kept across starts.
/// </summary>
public class DeviceUpdateManager : AUpdateManager
{
    public override DeviceInfo GetDeviceInfo() => CurrentDeviceInfo ??= new DeviceInfo
    {
        DeviceType = DeviceType.Phone,
        Platform = PlatformType.Android,
        DeviceName = $"{Microsoft.Maui.Devices.DeviceInfo.Manufacturer} {Microsoft.Maui.Devices.DeviceInfo.Model}",
        UniqueId = MauiDevice.Device.DeviceId,
        VersionName = "Android " + Microsoft.Maui.Devices.DeviceInfo.VersionString,
        VersionNumber = new VersionNumber(Microsoft.Maui.Devices.DeviceInfo.VersionString),
        IsEmulator = Microsoft.Maui.Devices.DeviceInfo.DeviceType == Microsoft.Maui.Devices.DeviceType.Virtual
    };

    public override AppInfo GetAppInfo() => CurrentAppInfo ??= new AppInfo
    {
        VersionName = Microsoft.Maui.ApplicationModel.AppInfo.VersionString,
        VersionNumber = new VersionNumber(Microsoft.Maui.ApplicationModel.AppInfo.BuildString),
        PackageName = Microsoft.Maui.ApplicationModel.AppInfo.PackageName,
        AppName = Microsoft.Maui.ApplicationModel.AppInfo.Name
    };

    public override void RefreshDeviceInfo()
    {
        CurrentDeviceInfo = null;
        GetDeviceInfo();
    }
}

/// <summary>
/// The key store: the device's secure storage.
/// </summary>
public class DeviceKeyStore : IKeyStoreManager
{
    public void StoreValueToKeyStore(string key, string value) => SecureStorage.Default.SetAsync(key, value).GetAwaiter().GetResult();

    public string GetValueFromKeyStore(string key) => SecureStorage.Default.GetAsync(key).GetAwaiter().GetResult();
}

/// <summary>
/// This device has no biometric sensor: nothing is enrolled, no PIN is kept for it, an authentication fails at once.
/// </summary>
public class NoBiometrics : IBiometricManager
{
    public bool HasBiometricSensor => false;
    public bool HasFaceId => false;
    public bool IsUserEnrolled => false;
    public bool HasSystemPermission => false;
    public bool IsAuthenticating => false;

    public void StartAuthentication(string reason, string installationFileName, Action onAuthenticationSuccessAction, Action<string> onPinDecryptSuccess, Action<BiometricErrorState, string> onErrorAction) =>
        onErrorAction?.Invoke(BiometricErrorState.HardwareUnavailable, "This device has no biometric sensor.");

    public void CancelAuthentication() { }
    public void StorePincode(string pincode, string installationFileName) { }
    public void RemovePincode(string installationFileName) { }
    public void RemovePincodes(List<string> installationFileNames) { }
    public void MovePincode(string oldInstallationFileName, string newInstallationFileName) { }
    public bool HasPincode(string installationFileName) => false;
}

/// <summary>
/// No screen reader runs on the console.
/// </summary>
public class NoScreenReader : IAccessibilityManager
{
    public bool IsAccessibilityEnabled() => false;
    public void SetAnnouncement(string text) { }
    public void SetFocus(Microsoft.Maui.Controls.VisualElement element) { }
}
