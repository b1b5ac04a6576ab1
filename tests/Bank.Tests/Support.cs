using System.Reflection;
using System.Security.Cryptography;
using DrameLix;
using DrameLix.Accessibility;
using DrameLix.App;
using DrameLix.Authentication.Biometric;
using DrameLix.Base;
using DrameLix.Camera;
using DrameLix.Communication.Http;
using DrameLix.Error;
using DrameLix.File;
using DrameLix.KeyStoreManager;
using DrameLix.Logging;
using DrameLix.Print;
using DrameLix.Update;
using DrameLix.UserActivity;
using DrameLix.Util;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Dispatching;
using MobileApp.Shared.Processors;
using NorroTor;
using NorroTor.Extensions;
using QuaroNo.Mobile;
using AppInfo = QuaroNo.Mobile.Update.AppInfo;
using DeviceInfo = QuaroNo.Mobile.Update.DeviceInfo;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;
using Xunit;

// Preferences, the dispatcher, the application and the service locator are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The device for the tests: in-memory preferences and files, a dispatcher that runs at once, and an
/// application whose shell has the routes the flows navigate to.
/// </summary>
public static class Device
{
    private static readonly Dictionary<string, object> Stored = new();

    public static readonly ISecurityApi SecurityApi = new SecurityApi(new SecurityApiConfig(true));

    public static Shell Shell { get; private set; }

    static Device()
    {
        typeof(Preferences).GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [new MemoryPreferences()]);
        DispatcherProvider.SetCurrent(new InlineDispatcherProvider());
    }

    /// <summary>
    /// A fresh device: empty preferences, the given services in the service locator and, for flows
    /// that navigate, a shell on its start page.
    /// </summary>
    public static void Reset(IServiceProvider services = null, params (string Route, Type Page)[] routes)
    {
        Stored.Clear();
        PreferencesUtils.ClearAll();
        DependencyUtils.RegisterServiceProvider(services ?? new ServiceCollection().BuildServiceProvider());

        var app = new Application();
        Application.Current = app;
        Shell = new Shell();
        Shell.Items.Add(new ShellContent { Content = new ContentPage { Title = "start" }, Route = "start" });
        app.MainPage = Shell;
        ((IApplication)app).CreateWindow(new ActivationState(new MauiContext(new ServiceCollection().BuildServiceProvider())));

        typeof(Routing).GetMethod("Clear", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, null);
        foreach (var (route, page) in routes)
        {
            Routing.RegisterRoute(route, page);
        }
    }

    public static Page CurrentPage => Shell.Navigation.NavigationStack.LastOrDefault() ?? Shell.CurrentPage;

    private class MemoryPreferences : IPreferences
    {
        public bool ContainsKey(string key, string sharedName = null) => Stored.ContainsKey(key);
        public void Remove(string key, string sharedName = null) => Stored.Remove(key);
        public void Clear(string sharedName = null) => Stored.Clear();
        public void Set<T>(string key, T value, string sharedName = null) => Stored[key] = value;
        public T Get<T>(string key, T defaultValue, string sharedName = null) => Stored.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;
    }

    private class InlineDispatcherProvider : IDispatcherProvider, IDispatcher
    {
        public IDispatcher GetForCurrentThread() => this;
        public bool IsDispatchRequired => false;
        public bool Dispatch(Action action) { action(); return true; }
        public bool DispatchDelayed(TimeSpan delay, Action action) { action(); return true; }
        public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
    }
}

/// <summary>
/// A client controller answering from handlers by method name and keeping every request it got.
/// </summary>
public class FakeController : DispatchProxy
{
    private readonly Dictionary<string, Func<object, object>> _handlers = new();

    public List<(string Method, object Request)> Calls { get; } = [];

    public static (T Controller, FakeController Fake) Create<T>() where T : class
    {
        var controller = Create<T, FakeController>();
        return (controller, (FakeController)(object)controller);
    }

    public FakeController On<TRequest>(string method, Func<TRequest, object> handler)
    {
        _handlers[method] = request => handler((TRequest)request);
        return this;
    }

    public FakeController On(string method, Func<object, object> handler)
    {
        _handlers[method] = handler;
        return this;
    }

    public TRequest Last<TRequest>() => Calls.Select(call => call.Request).OfType<TRequest>().Last();

    protected override object Invoke(MethodInfo method, object[] args)
    {
        Calls.Add((method.Name, args.FirstOrDefault()));
        var response = _handlers.TryGetValue(method.Name, out var handler) ? handler(args.FirstOrDefault()) : null;
        return method.ReturnType == typeof(Task) ? Task.CompletedTask
            : method.ReturnType.IsGenericType && method.ReturnType.GetGenericTypeDefinition() == typeof(Task<>)
                ? typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(method.ReturnType.GetGenericArguments()[0]).Invoke(null, [response])
                : response;
    }
}

/// <summary>
/// This device as the services see it: files in memory and a fixed unique id.
/// </summary>
public class TestPlatform : IPlatform, IUpdateManager
{
    public MemoryFileManager Files { get; } = new();
    public PlatformType Type => PlatformType.Android;
    public IAppManager AppManager => null;
    public IMobileHttpClient HttpClient => null;
    public IFileManager FileManager => Files;
    public IUpdateManager UpdateManager => this;
    public IBiometricManager BiometricManager => null;
    public IPrintManager PrintManager => null;
    public IUserActivityChecker UserActivityManager { get; set; }
    public IKeyStoreManager KeyStoreManager => null;
    public ICameraManager CameraManager => null;
    public IAccessibilityManager AccessibilityManager => null;
    public IBaseUrl BaseUrl => null;

    public DeviceInfo GetDeviceInfo() => new() { UniqueId = "device-1", DeviceName = "phone", VersionName = "14" };
    public AppInfo GetAppInfo() => new() { AppName = "bank", VersionName = "1.0" };
    public void RefreshDeviceInfo() { }
}

public class MemoryFileManager : IFileManager
{
    public Dictionary<string, byte[]> Files { get; } = new();
    public Stream ReadFileFromPrivateStorage(string fileName) => new MemoryStream(Files[fileName]);
    public void StoreFileIntoPrivateStorage(Stream fileStream, string fileName, bool overwriteIfExists) { using var copy = new MemoryStream(); fileStream.CopyTo(copy); Files[fileName] = copy.ToArray(); }
    public void DeleteFileFromPrivateStorage(string fileName) => Files.Remove(fileName);
    public bool FileExistsPrivateStorage(string fileName) => fileName != null && Files.ContainsKey(fileName);
    public List<string> GetFilesInPrivateStorage() => Files.Keys.ToList();
    public List<string> GetFilesInPrivateStorage(GetFileFilter filter) => Files.Keys.Where(name => filter(name)).ToList();
    public void RenameFileFromPrivateStorage(string oldName, string newName) { Files[newName] = Files[oldName]; Files.Remove(oldName); }
    public Task<bool> OpenFileFromStream(Stream fileStream, string fileName, bool overwriteIfExists, bool throwException = true) => Task.FromResult(true);
}

public class CollectingErrorProcessor : IErrorProcessor
{
    public IList<Exception> Exceptions { get; } = [];
    public void HandleException(Exception exception) => Exceptions.Add(exception);
    public void HandleUncaughtException(Exception exception) => Exceptions.Add(exception);
}

/// <summary>
/// A user enrolled on this device: an RSA key pair whose private key is stored the way the server
/// hands it back ("key#salt#iv", encrypted with a key made from the PIN), and the encrypted
/// installation file.
/// </summary>
public class EnrolledUser
{
    public const string Pin = "24680";
    public const string InstallationFileName = "inst_user1=_v1";

    public EnrolledUser(TestPlatform platform)
    {
        KeyPair = Device.SecurityApi.GenerateKeyPair();
        var key = Device.SecurityApi.GenerateTransmissionKeyBasedOn(Pin);
        var encrypted = Device.SecurityApi.For(KeyPair.ExportPrivateKey()).EncryptAes(key.Key, key.Iv).AsByteArray();

        User = new LoginUser
        {
            Id = "user-1",
            InstallationFileName = InstallationFileName,
            EncryptedPrivateKey = $"{Convert.ToBase64String(encrypted)}#{Convert.ToBase64String(key.Salt)}#{Convert.ToBase64String(key.Iv)}"
        };
        PreferencesUtils.Set("CurrentUser", User);
        new InstallationProcessor().EncryptInstallationFile(InstallationFileName, Convert.ToBase64String("installation-file"u8.ToArray()), Device.SecurityApi, platform, new LogHandler());
    }

    public RSAParameters KeyPair { get; }

    public LoginUser User { get; }

    public bool Signed(string challenge, string signatureBase64) =>
        Device.SecurityApi.For(Convert.FromBase64String(signatureBase64)).VerifySignature(KeyPair.GetPublicKey(), System.Text.Encoding.UTF8.GetBytes(challenge));
}
