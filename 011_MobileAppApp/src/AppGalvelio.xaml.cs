/*
 * Runs the app's lifecycle by swapping the one main window's page between a loading page, the
 * shell and a logout page. CreateWindow stores that window, and every later page change checks it
 * for null first. OnStart is also called again by RestartApp. Each run of OnStart clears stored
 * preferences except a fixed set of keys, disarms the restart flag, sets the culture in the
 * background, shows the shell and applies the dynamic theme. A RestartEvent only restarts the app
 * when "AllowRestartUniversalLink" was set to true after the last OnStart.
 */
using DrameLix.App;
using Environment = DrameLix.Session.Environment;
using DrameLix.Logging;
using DrameLix.Util;
using DrameLix.Session;
using DrameLix;
using DrameLix.Error;
using MobileApp.App.Configuration;
using MobileApp.Shared.Processors;
using DrameLix.Deserialization;
using MobileApp.Shared.Views.Phone;
using MobileApp.Shared.Views.Phone.HelpArticles;
using MobileApp.Shared;
using System.Threading.Tasks;
using System;
using MobileApp.Shared.Views.Phone.Account;
using DrameLix.Extensions;
using LocalizationResourceManager.Maui;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Startup;
using MobileApp.Shared.Models.InternalCommunication.App;
using MobileApp.Shared.Utils;
using MobileApp.Shared.Views.Phone.Loading;
using MobileApp.Shared.Views.Phone.Logout;

namespace MobileApp.App;

/// <summary>
/// Galvelio app class.
/// </summary>
public partial class AppGalvelio : Application, IMobileAppGalvelio
{
    public Environment Environment { get; }
    public IPlatform MobilePlatform { get; }
    private readonly ILogHandler _logHandler;

    /// <summary>
    /// Set only in CreateWindow; until then every page swap is skipped.
    /// </summary>
    private Window _mainWindow;

    /// <summary>
    /// Initializes a new instance of the <see cref="AppGalvelio"/> class.
    /// </summary>
    public AppGalvelio()
    {
        try
        {
            Environment = MobileAppStartup.GetEnvironment();
            MobilePlatform = DependencyUtils.GetDependency<IPlatform>();

            // If anything above this throws, _logHandler is still null, which is why the catch
            // block uses ?. before logging.
            _logHandler = new LogHandler();
            // Starts each process with the flag false; ClearInternalMemory keeps this key, so the
            // value survives later OnStart calls.
            Preferences.Set("AppRestartedSessionLost", false);

            // The handler is static, so it acts on whatever Current is when the event arrives, not
            // on a captured instance.
            InternalCommunicationUtil.Handle<RestartEvent>(this, e => OnMobileAppRestart(e.Value));

            InitializeComponent();

            // Queued rather than run now, so it can run after CreateWindow has stored the window;
            // if it runs first, the null check skips it.
            MainThread.BeginInvokeOnMainThread(delegate
            {
                if (_mainWindow != null)
                {
                    _mainWindow.Page = new LoadingPageGalvelio();
                }
            });

            _logHandler.Log(LogType.Information, "App Created");
        }
        catch (Exception e)
        {
            _logHandler?.LogException(e);

            // Rethrows with the original stack after logging, so construction still fails.
            throw;
        }
    }


    /// <summary>
    /// Restarts the app, optionally clearing the intent data.
    /// </summary>
    public void RestartApp(ISession session, bool clearIntentData = true)
    {
        if (clearIntentData)
        {
            // Skipping this keeps stored intent data for the next OnStart; ClearInternalMemory
            // keeps those keys anyway.
            IntentUtils.ClearIntentData();
        }

        _logHandler.Log(LogType.Information, "Restarting App");
        session?.Reset();

        // Inside this delegate the loading page is queued before OnStart queues the shell page, so
        // the shell replaces the loading page and not the reverse.
        this.GetDispatcher().Dispatch(delegate
        {
            MainThread.BeginInvokeOnMainThread(delegate
            {
                if (_mainWindow != null)
                {
                    _mainWindow.Page = new LoadingPageGalvelio();
                }
            });

            OnStart();
        });
    }

    /// <summary>
    /// Triggered when a user logs out.
    /// </summary>
    public void Logout(string logoutMessage)
    {
        this.GetDispatcher().Dispatch(delegate
        {
            if (_mainWindow != null)
            {
                // Setting Message after Page is assigned means the page is already in the window
                // when it gets the text; with no window, the message is dropped.
                _mainWindow.Page = new LogoutLandingPage();
                (_mainWindow.Page as LogoutLandingPage).Message = logoutMessage;
            }
        });
    }

    /// <summary>
    /// Triggered when a unhandled exception arises.
    /// </summary>
    public static void HandleUncaughtException(Exception exception)
    {
        // With no IErrorProcessor registered, the exception is dropped without being handled here.
        DependencyUtils.GetDependency<IErrorProcessor>()?.HandleUncaughtException(exception);
    }

    /// <summary>
    /// On Start is triggered when the application starts.
    /// </summary>
    protected override void OnStart()
    {
        _logHandler.Log(LogType.Information, "App OnStart");
        ClearInternalMemory();

        ILogoutProcessor logoutProcessor = DependencyUtils.GetDependency<ILogoutProcessor>();
        // Runs on a thread-pool task that OnStart does not await, so the shell page may be created
        // before the culture is applied.
        _ = Task.Run(async () => await LanguageUtils.SetCulture(await LanguageUtils.GetCulture()));

        // Disarms universal-link restarts on every start, so a RestartEvent is ignored until other
        // code sets the flag to true again.
        PreferencesUtils.Set("AllowRestartUniversalLink", false);
        MainThread.BeginInvokeOnMainThread(delegate
        {
            if (_mainWindow != null)
            {
                _mainWindow.Page = new AppShell(MobilePlatform.UserActivityManager);
            }
        });

        ThemeManager.ChangeTheme(ThemeManager.Themes.Dynamic);
    }

    /// <summary>
    /// Creates the window of the application.
    /// </summary>
    protected override Window CreateWindow(IActivationState activationState)
    {
        // Every start, including the first, shows the loading page until OnStart swaps in the
        // shell.
        _mainWindow = new Window(new LoadingPageGalvelio());
        return _mainWindow;
    }

    /// <summary>
    /// Triggered when the app goes to the background.
    /// </summary>
    protected override void OnSleep()
    {
        // Subscribers registered through InternalCommunicationUtil.Handle receive this before the
        // log line is written.
        InternalCommunicationUtil.Trigger(new SleepEvent());

        _logHandler.Log(LogType.Information, "App OnSleep");
    }

    /// <summary>
    /// Triggered when the app returns from the background.
    /// </summary>
    protected override void OnResume()
    {
        InternalCommunicationUtil.Trigger(new ResumeEvent());

        _logHandler.Log(LogType.Information, "App OnResume");
    }

    /// <summary>
    /// Clears internal datastore to prevent leftovers from the last session attempt.
    /// </summary>
    private static void ClearInternalMemory()
    {
        Xs2aIntentDataModel? xs2aIntentDataModel = PreferencesUtils.GetObject<Xs2aIntentDataModel?>("Xs2aIntentData");
        PayconiqIntentDataModel? payconiqIntentDataModel = PreferencesUtils.GetObject<PayconiqIntentDataModel?>("PayconiqIntentData");
        ConectusIntentDataModel? conectusIntentDataModel = PreferencesUtils.GetObject<ConectusIntentDataModel?>("ConectusIntentData");
        BancontactIntentDataModel? bancontactIntentDataModel = PreferencesUtils.GetObject<BancontactIntentDataModel?>("BancontactIntentData");
        object startupModus = PreferencesUtils.GetObject("StartupModus");
        bool appRestarted = PreferencesUtils.GetBool("AppRestartedSessionLost");
        object iocLayer = PreferencesUtils.GetObject("IocLayer");
        
        // Any key not read above, such as "ModalWindow", is gone after this; only these seven keys
        // are written back.
        PreferencesUtils.ClearAll();

        PreferencesUtils.Set("Xs2aIntentData", xs2aIntentDataModel);
        PreferencesUtils.Set("PayconiqIntentData", payconiqIntentDataModel);
        PreferencesUtils.Set("ConectusIntentData", conectusIntentDataModel);
        PreferencesUtils.Set("BancontactIntentData", bancontactIntentDataModel);
        PreferencesUtils.Set("StartupModus", startupModus);
        // Copies the value read before ClearAll back in, so a restart does not reset it to its
        // default.
        PreferencesUtils.Set("AppRestartedSessionLost", appRestarted);
        PreferencesUtils.Set("IocLayer", iocLayer);
    }

    private static void OnMobileAppRestart(bool clearIntentData)
    {
        bool shouldRestartApp = PreferencesUtils.GetBool("AllowRestartUniversalLink");
        if (!shouldRestartApp)
        {
            return;
        }

        // Clearing the flag before restarting means a second RestartEvent arriving right after
        // this one returns early at the check above.
        PreferencesUtils.Set("AllowRestartUniversalLink", false);

        // Flush out the session which is in-memory
        DependencyUtils.GetDependency<ILogoutProcessor>()?.ResetSession();

        // Restart the UI
        ISession session = DependencyUtils.GetDependency<ISession>();
        // The handler is static, so it reaches the live app through Current; if Current is not an
        // AppGalvelio, nothing is restarted.
        if (Current is AppGalvelio currentApp)
        {
            currentApp.RestartApp(session, clearIntentData);
        }
    }
}
