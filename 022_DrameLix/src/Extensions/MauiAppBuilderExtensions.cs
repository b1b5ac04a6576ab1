using DrameLix.Accessibility;
using DrameLix.App;
using DrameLix.Authentication.Biometric;
using DrameLix.Base;
using DrameLix.Camera;
using DrameLix.Communication;
using DrameLix.Communication.Http;
using DrameLix.File;
using DrameLix.KeyStoreManager;
using DrameLix.Logging;
using DrameLix.Print;
using DrameLix.Session;
using DrameLix.Update;
using DrameLix.UserActivity;
using NorroTor;
using QuaroNo.Serialization;

namespace DrameLix.Extensions;

public static class MauiAppBuilderExtensions
{
    /// <summary>
    /// Registers the framework as singletons: the platform and each of its managers, the HTTP
    /// config with its serializer, the security API, the session, the log handler and the web API
    /// client that sends every controller call through the platform's HTTP client.
    /// </summary>
    public static MauiAppBuilder RegisterVdkFramework(this MauiAppBuilder builder, IPlatform platform, MobileHttpConfig httpConfig)
    {
        var services = builder.Services;

        services.AddSingleton(platform);
        services.AddSingleton<IAppManager>(_ => platform.AppManager);
        services.AddSingleton<IMobileHttpClient>(_ => platform.HttpClient);
        services.AddSingleton<IFileManager>(_ => platform.FileManager);
        services.AddSingleton<IUpdateManager>(_ => platform.UpdateManager);
        services.AddSingleton<IBiometricManager>(_ => platform.BiometricManager);
        services.AddSingleton<IPrintManager>(_ => platform.PrintManager);
        services.AddSingleton<IUserActivityChecker>(_ => platform.UserActivityManager);
        services.AddSingleton<IKeyStoreManager>(_ => platform.KeyStoreManager);
        services.AddSingleton<ICameraManager>(_ => platform.CameraManager);
        services.AddSingleton<IAccessibilityManager>(_ => platform.AccessibilityManager);
        services.AddSingleton<IBaseUrl>(_ => platform.BaseUrl);

        services.AddSingleton(httpConfig);
        services.AddSingleton<ISerializationProvider>(_ => httpConfig.SerializationProvider);
        services.AddSingleton<ISecurityApi>(_ => new SecurityApi(new SecurityApiConfig(true)));
        services.AddSingleton<ISession, Session.Session>();
        services.AddSingleton<ILogHandler, LogHandler>();
        services.AddSingleton<IBiometricManagerUtils, BiometricManagerUtils>();
        services.AddSingleton<IWebApiClient>(sp => new WebApiClient(sp.GetRequiredService<IMobileHttpClient>(), httpConfig,
            sp.GetRequiredService<ISecurityApi>(), sp.GetRequiredService<ISession>(), sp.GetRequiredService<ILogHandler>()));

        return builder;
    }
}
