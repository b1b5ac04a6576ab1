using System.Reflection;
using System.Security.Cryptography;
using DrameLix;
using DrameLix.Error;
using DrameLix.Logging;
using DrameLix.Util;
using MobileApp.Shared.Processors;
using NorroTor;
using NorroTor.Extensions;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;
using Xunit;

// Preferences, the dispatcher, the application and the service locator are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests' phone: the console device (stubs/MauiDevice), fresh for each test, its main thread running the test.
/// </summary>
public static class Device
{
    public static readonly ISecurityApi SecurityApi = new SecurityApi(new SecurityApiConfig(true));

    /// <summary>
    /// Runs a test on a fresh device (no preferences, files or id yet) as its main thread, until the test and the
    /// app's work it started are done.
    /// </summary>
    public static void Run(Func<Task> test)
    {
        var home = Directory.CreateTempSubdirectory("bank-device-");
        Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", home.FullName);
        // Made on a thread of its own: the test thread becomes the main thread only while MauiDevice runs it.
        var init = new Thread(() => MauiDevice.Device.Init("BankApp"));
        init.Start();
        init.Join();
        MauiDevice.Device.SetOnline(true);
        try
        {
            PreferencesUtils.ClearAll();
            MauiDevice.Device.Run(test);
        }
        finally
        {
            home.Delete(true);
        }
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
/// A user enrolled on this device: an RSA key pair whose private key is stored the way the server
/// hands it back ("key#salt#iv", encrypted with a key made from the PIN), and the encrypted
/// installation file.
/// </summary>
public class EnrolledUser
{
    public const string Pin = "24680";
    public const string InstallationFileName = "inst_user1=_v1";

    public EnrolledUser(IPlatform platform)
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
