using Microsoft.Extensions.DependencyInjection;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Processors;
using MobileApp.Shared.ViewControls.Shell;
using MobileApp.Shared.Views;
using MobileApp.Shared.Views.Phone.Login;
using MobileApp.Shared.Views.Phone.Main;
using MobileApp.Shared.Views.Phone.Startup;
using DrameLix.UserActivity;
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.Session.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Session.Requests;

namespace MobileApp.Shared;

/// <summary>
/// The app's shell: the start page, the log-in page and the four tabs, each under its own route
/// (///StartupPageGalvelio, ///LoginPageGalvelio, ///ServicesPage …); every other page of the app
/// is a route named after its class, pushed onto the current tab. The shell also answers the
/// inactivity checker: a warning when the user was idle, a log-out when asked, and keeping the
/// session alive on the server.
/// </summary>
public class AppShell : Shell
{
    private readonly IUserActivityChecker _userActivityChecker;

    public AppShell(IUserActivityChecker userActivityChecker)
    {
        _userActivityChecker = userActivityChecker;
        FlyoutBehavior = FlyoutBehavior.Disabled;

        Items.Add(new ShellContent { Route = nameof(StartupPageGalvelio), ContentTemplate = new DataTemplate(() => CreatePage(typeof(StartupPageGalvelio))) });
        Items.Add(new ShellContent { Route = nameof(LoginPageGalvelio), ContentTemplate = new DataTemplate(() => CreatePage(typeof(LoginPageGalvelio))) });

        var tabs = new TabBar { Route = "Main" };
        tabs.Items.Add(Tab<ServicesPage>("tabbar_products_title", "icon_tab_products"));
        tabs.Items.Add(Tab<PaymentsPage>("tabbar_paying_title", "icon_tab_paying"));
        tabs.Items.Add(Tab<CommunicationPage>("tabbar_communication_title", "icon_tab_communication"));
        tabs.Items.Add(Tab<ProfilePage>("tabbar_profile_title", "icon_tab_profile"));
        Items.Add(tabs);

        RegisterRoutes();

        if (_userActivityChecker != null)
        {
            _userActivityChecker.UserHasBecomeInactive += OnUserHasBecomeInactive;
            _userActivityChecker.LogoutRequested += OnLogoutRequested;
            _userActivityChecker.KeepSessionAlive += OnKeepSessionAlive;
        }
    }

    /// <summary>
    /// The pages shown as shell items; the other pages are routes.
    /// </summary>
    public static IReadOnlyCollection<Type> ShellPages { get; } =
        [typeof(StartupPageGalvelio), typeof(LoginPageGalvelio), typeof(ServicesPage), typeof(PaymentsPage), typeof(CommunicationPage), typeof(ProfilePage)];

    /// <summary>
    /// Every page of the app but the shell items is a route under its class name, as the view
    /// models and PageNavigator navigate to them.
    /// </summary>
    public static void RegisterRoutes()
    {
        foreach (var page in PageTypes().Where(page => !ShellPages.Contains(page)))
        {
            Routing.RegisterRoute(page.Name, new PageRouteFactory(page));
        }
    }

    /// <summary>
    /// The app's pages (the Views namespace), but their base.
    /// </summary>
    public static IEnumerable<Type> PageTypes()
    {
        return typeof(AppShell).Assembly.GetTypes()
            .Where(type => type is { IsClass: true, IsAbstract: false, IsGenericType: false } && type != typeof(BaseContentPage) && typeof(Page).IsAssignableFrom(type) && type.Namespace?.StartsWith(typeof(BaseContentPage).Namespace!) == true)
            .Where(type => type.GetConstructors().Length > 0);
    }

    /// <summary>
    /// A page from the app's container (RegisterPages), its constructor's arguments too.
    /// </summary>
    public static Page CreatePage(Type type)
    {
        IServiceProvider services = null;
        try
        {
            services = DependencyUtils.GetDependency<IServiceProvider>();
        }
        catch (NullReferenceException)
        {
            // No app built yet: the page makes do without the container.
        }

        return (Page)(services?.GetService(type) ?? (services != null ? ActivatorUtilities.CreateInstance(services, type) : Activator.CreateInstance(type)));
    }

    protected override void OnNavigated(ShellNavigatedEventArgs args)
    {
        base.OnNavigated(args);
        _userActivityChecker?.UserTouchedScreen();
    }

    private static Tab Tab<TPage>(string titleKey, string icon) where TPage : Page
    {
        var tab = new CustomTab { Route = typeof(TPage).Name + "Tab", Icon = icon, SelectedIcon = icon + "_selected" };
        tab.SetBinding(BaseShellItem.TitleProperty, new LocalizationResourceManager.Maui.TranslateExtension { Text = titleKey }.ProvideValue(null));
        tab.Items.Add(new ShellContent { Route = typeof(TPage).Name, ContentTemplate = new DataTemplate(() => CreatePage(typeof(TPage))) });
        return tab;
    }

    /// <summary>
    /// Equal for the same page, so a new shell (the app's restart) registers the routes again.
    /// </summary>
    private sealed class PageRouteFactory(Type type) : RouteFactory
    {
        public override Element GetOrCreate() => CreatePage(type);

        public override Element GetOrCreate(IServiceProvider services) => CreatePage(type);

        public override bool Equals(object obj) => obj is PageRouteFactory other && other.Type == type;

        public override int GetHashCode() => type.GetHashCode();

        private Type Type => type;
    }

    private void OnUserHasBecomeInactive(object sender, EventArgs e)
    {
        _ = Dispatcher.DispatchAsync(() => DependencyUtils.GetDependency<IInactivityManager>()?.ShowInactivityWarning() ?? Task.CompletedTask);
    }

    private void OnLogoutRequested(object sender, EventArgs e)
    {
        _ = DependencyUtils.GetDependency<ILogoutProcessor>()?.Logout(true, AppResources.login_auto_logout_message);
    }

    private async void OnKeepSessionAlive(object sender, EventArgs e)
    {
        try
        {
            var sessionController = DependencyUtils.GetDependency<ISessionController>();
            if (sessionController != null)
            {
                await sessionController.KeepSessionAlive(new KeepSessionAliveRequest());
            }
        }
        catch (Exception exception)
        {
            DependencyUtils.GetDependency<DrameLix.Logging.ILogHandler>()?.LogException(exception);
        }
    }
}
