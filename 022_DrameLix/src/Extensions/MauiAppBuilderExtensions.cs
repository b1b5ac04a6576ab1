using DrameLix.App;
using DrameLix.Camera;
using DrameLix.Communication;
using DrameLix.Communication.Http;
using DrameLix.Logging;
using DrameLix.Session;
using NorroTor;

namespace DrameLix.Extensions;

public static class MauiAppBuilderExtensions
{
    /// <summary>
    /// Registers the framework as singletons: the platform and the managers the app's classes take
    /// (app, camera), the HTTP config, the security API, the session, the log handler and the web
    /// API client that sends every controller call through the platform's HTTP client.
    /// </summary>
    public static MauiAppBuilder RegisterVdkFramework(this MauiAppBuilder builder, IPlatform platform, MobileHttpConfig httpConfig)
    {
        var services = builder.Services;

        services.AddSingleton(platform);
        services.AddSingleton<IAppManager>(_ => platform.AppManager);
        services.AddSingleton<IMobileHttpClient>(_ => platform.HttpClient);
        services.AddSingleton<ICameraManager>(_ => platform.CameraManager);

        services.AddSingleton(httpConfig);
        services.AddSingleton<ISecurityApi>(_ => new SecurityApi(new SecurityApiConfig(true)));
        services.AddSingleton<ISession, Session.Session>();
        services.AddSingleton<ILogHandler, LogHandler>();
        services.AddSingleton<IWebApiClient, WebApiClient>();

        return builder;
    }
}
