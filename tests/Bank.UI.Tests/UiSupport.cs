using DrameLix.Extensions;
using DrameLix.Util;
using Microsoft.Extensions.DependencyInjection;
using MobileApp.App;
using MobileApp.App.Configuration;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Models.Login;
using MobileApp.Shared.Services;

/// <summary>
/// The app on the test device: the head's application (AppGalvelio: its resources, window and shell) started as
/// the platform starts it (stubs/MauiDevice), on this device's platform (hosts/BankApp), with the framework, pages,
/// view models and managers as the head registers them, fake services (the session opens, no user is enrolled)
/// and the fakes a test gives in their place.
/// </summary>
public static class Ui
{
    public static IServiceProvider Start(Action<IServiceCollection> fakes)
    {
        var builder = MauiApp.CreateBuilder().UseMauiApp<AppGalvelio>()
            .RegisterVdkFramework(new BankApp.DevicePlatform(), MobileAppStartup.GetConfig(MobileAppStartup.GetEnvironment()))
            .RegisterManagers().RegisterViewModels().RegisterPages();
        var services = builder.Services;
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

        var app = builder.Build();
        DependencyUtils.UseResolver(app);
        MauiDevice.Device.Start(app);
        return app.Services;
    }

    /// <summary>
    /// The page on top: the last pushed, else the current shell item's page (created as the
    /// platform would).
    /// </summary>
    public static Page Current => Shell.Current.Navigation.NavigationStack.LastOrDefault()
        ?? ((IShellContentController)Shell.Current.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();

    /// <summary>
    /// Shows the page on top, once the navigation under way is done, as the platform does: it appears, and its
    /// view model loads.
    /// </summary>
    public static async Task<Page> Appear()
    {
        await Settle();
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
