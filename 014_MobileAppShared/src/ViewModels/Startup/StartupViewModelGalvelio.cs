using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;

namespace MobileApp.Shared.ViewModels.Startup;

/// <summary>
/// The splash screen: sets the language, then opens the secure session with the server.
/// With the session open the log-in page follows; otherwise the error page, whose retry starts again.
/// </summary>
public class StartupViewModelGalvelio : BaseViewModel
{
    public const string LoginRoute = "///LoginPageGalvelio";
    public const string ErrorRoute = "ErrorPageGalvelio";

    private readonly IStartupService _startupService;
    private readonly IErrorManager _errorManager;

    public StartupViewModelGalvelio(ILanguageManager languageManager, IStartupService startupService, IErrorManager errorManager)
    {
        LanguageManager = languageManager;
        _startupService = startupService;
        _errorManager = errorManager;
    }

    public ILanguageManager LanguageManager { get; }

    protected override async Task OnAppearingAsync()
    {
        await LanguageManager.Init(true);
        await Start();
    }

    /// <summary>
    /// The handshake; a failure (or an exception on the way) leads to the error page.
    /// </summary>
    public async Task Start()
    {
        bool started;
        try
        {
            started = await _startupService.Startup();
        }
        catch (Exception exception)
        {
            LogHandler.LogException(exception);
            started = false;
        }

        if (started)
        {
            await NavigationUtils.Navigate(LoginRoute);
            return;
        }

        _errorManager.Title = AppResources.error_no_connection_title;
        _errorManager.Message = AppResources.error_no_connection_message;
        _errorManager.CancelCallback = null;
        _errorManager.RetryCallback = () => _ = Start();
        if (Shell.Current?.CurrentState?.Location.OriginalString.EndsWith(ErrorRoute) != true)
        {
            await NavigationUtils.Navigate(ErrorRoute);
        }
    }
}
