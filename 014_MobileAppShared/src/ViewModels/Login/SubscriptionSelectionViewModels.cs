/*
 * Two login steps work on the subscriptions held by the login manager. The selection page reads
 * them live from ILoginManager, asks the login service to switch to the chosen one, and then
 * continues the login along the path matching StartupMode. The default page copies them into its
 * own list, falls back to the user account service when the login manager has none, and stores the
 * chosen account number under DefaultSubscriptionKey through PreferencesUtils. The selection page
 * reaches the default page by DefaultSubscriptionRoute.
 */
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Services;
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Enums;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Models;

namespace MobileApp.Shared.ViewModels.Login;

/// <summary>
/// After a log-in with several subscriptions: the user picks the one to work in; the
/// server switches to it and the log-in goes on as the start mode asks.
/// </summary>
public class SubscriptionSelectionViewModel : BaseViewModel
{
    public const string DefaultSubscriptionRoute = "DefaultSubscriptionSelectionPage";

    private readonly ILoginService _loginService;
    private UserAccountSelectionModel _selectedSubscription;

    public SubscriptionSelectionViewModel(ILoginService loginService, ILoginManager loginManager)
    {
        _loginService = loginService;
        LoginManager = loginManager;
        SelectSubscriptionCommand = new AsyncRelayCommand(OnSelectSubscription);
        // Subscriptions only passes through to LoginManager, so the view sees changes there only
        // when this command or OnAppearingAsync raises a change.
        RefreshSubscriptionsCommand = new RelayCommand(() => OnPropertyChanged(nameof(Subscriptions)));
        ChangeDefaultSubscriptionSelectionCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync(DefaultSubscriptionRoute)));
    }

    public ILoginManager LoginManager { get; }

    public IEnumerable<UserAccountSelectionModel> Subscriptions => LoginManager.Subscriptions;

    public object LoginUser => LoginManager.LoginUser;

    public UserAccountSelectionModel SelectedSubscription
    {
        get => _selectedSubscription;
        set => SetProperty(ref _selectedSubscription, value);
    }

    public IAsyncRelayCommand SelectSubscriptionCommand { get; }

    public IRelayCommand RefreshSubscriptionsCommand { get; }

    public IAsyncRelayCommand ChangeDefaultSubscriptionSelectionCommand { get; }

    protected override Task OnAppearingAsync()
    {
        // Clearing the selection on each appearance means a pick from a previous visit is not
        // carried over.
        SelectedSubscription = null;
        OnPropertyChanged(nameof(Subscriptions));
        OnPropertyChanged(nameof(LoginUser));
        return Task.CompletedTask;
    }

    /// <summary>
    /// A refused switch shows the server's message and the choice stays open.
    /// </summary>
    private Task OnSelectSubscription()
    {
        // The selection is copied once so the call and the error handling work on the same
        // subscription even if the selection changes during the await.
        var subscription = SelectedSubscription;
        if (subscription == null)
        {
            return Task.CompletedTask;
        }

        return ExecuteBlockingAsync(async () =>
        {
            var result = await _loginService.SelectSubscription(subscription.UserAccountNumber);
            if (result.HasError)
            {
                // Clearing the selection before the message lets the user pick the same
                // subscription again.
                SelectedSubscription = null;
                await result.ShowControllerResultMessage();
                return;
            }

            // Any mode other than the two named ones takes ContinueAfterLoginDefault.
            await (LoginManager.StartupMode switch
            {
                StartupModus.Xs2a => LoginManager.ContinueAfterLoginXs2A(),
                StartupModus.Conectus => LoginManager.OpenConectusAfterLogin(),
                _ => LoginManager.ContinueAfterLoginDefault()
            });
        });
    }
}

/// <summary>
/// The subscription this device opens by default (kept on the device); saving goes back.
/// </summary>
public class DefaultSubscriptionSelectionViewModel : BaseViewModel
{
    public const string DefaultSubscriptionKey = "DefaultSubscription";

    private readonly IUserAccountService _userAccountService;
    private List<UserAccountSelectionModel> _subscriptions = [];
    private UserAccountSelectionModel _selectedSubscription;

    public DefaultSubscriptionSelectionViewModel(IUserAccountService userAccountService, ILoginManager loginManager)
    {
        _userAccountService = userAccountService;
        LoginManager = loginManager;
        // This command only re-evaluates whether saving is allowed. The selection itself arrives
        // through the SelectedSubscription binding, whose setter also re-evaluates on a change.
        SelectSubscriptionCommand = new RelayCommand(() => SaveSelectedSubscriptionCommand.NotifyCanExecuteChanged());
        // Save stays disabled while nothing is selected, which is why OnSave reads
        // SelectedSubscription.UserAccountNumber without a null check.
        SaveSelectedSubscriptionCommand = new AsyncRelayCommand(OnSave, () => SelectedSubscription != null);
    }

    public ILoginManager LoginManager { get; }

    public List<UserAccountSelectionModel> Subscriptions
    {
        get => _subscriptions;
        private set => SetProperty(ref _subscriptions, value);
    }

    public UserAccountSelectionModel SelectedSubscription
    {
        get => _selectedSubscription;
        set
        {
            if (SetProperty(ref _selectedSubscription, value))
            {
                SaveSelectedSubscriptionCommand.NotifyCanExecuteChanged();
            }
        }
    }

    public IRelayCommand SelectSubscriptionCommand { get; }

    public IAsyncRelayCommand SaveSelectedSubscriptionCommand { get; }

    /// <summary>
    /// The subscriptions of the log-in (or the server's list once logged in), the saved default
    /// chosen.
    /// </summary>
    protected override async Task OnAppearingAsync()
    {
        var subscriptions = LoginManager.Subscriptions?.ToList() ?? [];
        // The server is asked only when the login manager's list is empty. If that call fails, the
        // list stays empty and the error goes to HandleException.
        if (subscriptions.Count == 0)
        {
            try
            {
                subscriptions = (await _userAccountService.GetUserAccounts())?.ToList() ?? [];
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        Subscriptions = subscriptions;
        var saved = PreferencesUtils.GetString(DefaultSubscriptionKey);
        // With no saved value, or a saved number that is not in the list, the selection becomes
        // null and Save stays disabled.
        SelectedSubscription = subscriptions.FirstOrDefault(subscription => subscription.UserAccountNumber == saved);
    }

    private Task OnSave()
    {
        return ExecuteBlockingAsync(async () =>
        {
            PreferencesUtils.Set(DefaultSubscriptionKey, SelectedSubscription.UserAccountNumber);
            await Shell.Current.GoToAsync("..");
        });
    }
}
