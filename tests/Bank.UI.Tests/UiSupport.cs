using DrameLix.Logging;
using DrameLix.Util;
using Microsoft.Extensions.DependencyInjection;
using MobileApp.Shared;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Models.Login;
using MobileApp.Shared.Services;

/// <summary>
/// The app's shell on the test device, its pages and view models resolved from a container holding
/// the app's managers, fake services (the session opens, no user is enrolled) and the fakes a test
/// gives in their place.
/// </summary>
public static class Ui
{
    public static IServiceProvider Start(Action<IServiceCollection> fakes)
    {
        var services = new ServiceCollection().AddViewModels().AddPages().AddManagers();
        services.AddSingleton<ILogHandler, LogHandler>();
        services.Fake<DrameLix.App.IAppManager>();
        services.AddSingleton<DrameLix.Session.ISession, DrameLix.Session.Session>();
        services.AddSingleton<DrameLix.IPlatform>(new TestPlatform());
        services.Fake<DrameLix.Camera.ICameraManager>();
        services.Fake<QuaroNo.Interfaces.ILocalizationService>();
        services.Fake<IStartupService>().On("Startup", _ => true);
        services.Fake<ILoginService>().On("InitializeLogin", _ => new InitializeLoginResult());
        services.Fake<IXS2AService>();
        services.Fake<ICommunicationService>().On("GetAnnouncements", _ => Enumerable.Empty<ZalriFen.Frontend.Shared.Modules.Communication.Models.AnnouncementModel>());
        services.Fake<ILinkedAppService>();
        services.Fake<IUserAccountService>();
        // The PIN rules: the PIN page counts its digits by them.
        services.AddSingleton<MobileApp.Shared.Processors.IPasswordProcessor, MobileApp.Shared.Processors.PasswordProcessor>();
        fakes(services);
        // Every other service, processor and signer the managers take: a fake answering nothing.
        foreach (var type in typeof(IStartupService).Assembly.GetTypes().Where(type => type.IsInterface && type.Namespace is "MobileApp.Shared.Services" or "MobileApp.Shared.Processors" or "MobileApp.Shared.Signers"))
        {
            if (services.All(descriptor => descriptor.ServiceType != type))
            {
                services.AddSingleton(type, System.Reflection.DispatchProxy.Create(type, typeof(FakeController)));
            }
        }

        var provider = services.BuildServiceProvider();
        Device.Reset(provider);
        Application.Current!.Resources.MergedDictionaries.Add(new ResourcesSharedGalvelio());
        Application.Current.Resources.MergedDictionaries.Add(new DrameLix.Style.Themes.MobileTheme());
        Application.Current.MainPage = new AppShell(null);
        return provider;
    }

    /// <summary>
    /// The page on top: the last pushed, else the current shell item's page (created as the
    /// platform would).
    /// </summary>
    public static Page Current => Shell.Current.Navigation.NavigationStack.LastOrDefault()
        ?? ((IShellContentController)Shell.Current.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();

    /// <summary>
    /// Shows the page on top as the platform does: it appears, and its view model loads.
    /// </summary>
    public static async Task<Page> Appear()
    {
        var page = Current;
        await Settle();
        return page;
    }

    /// <summary>
    /// Lets the pages' appearing (fire-and-forget async) finish.
    /// </summary>
    public static async Task Settle()
    {
        for (var i = 0; i < 5; i++)
        {
            await Task.Yield();
            await Task.Delay(10);
        }
    }

    public static FakeController Fake<T>(this IServiceCollection services) where T : class
    {
        var (controller, fake) = FakeController.Create<T>();
        services.AddSingleton(controller);
        return fake;
    }
}
