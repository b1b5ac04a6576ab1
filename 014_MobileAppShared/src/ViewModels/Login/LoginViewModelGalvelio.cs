using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Navigation;
using MobileApp.Shared.Services;
using MobileApp.Shared.Views.Phone.Authentication;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;

namespace MobileApp.Shared.ViewModels.Login;

/// <summary>
/// The log-in page: the users enrolled on this device (their installation files, as the
/// server knows them). Logging in asks the chosen user's PIN or biometrics on the authentication
/// page; a device without a user offers to register it or to become a customer. When the server
/// cannot be reached the page says so and offers to try again.
/// </summary>
public class LoginViewModelGalvelio : BaseViewModel
{
    public const string RegistrationRoute = "RegistrationFlowSelectionPage";
    public const string OnboardingRoute = "OnboardingWelcomePage";

    private readonly ILoginService _loginService;
    private List<LoginUser> _users = [];
    private LoginUser _selectedUser;
    private bool _isInitializing;
    private bool _canRegister;

    public LoginViewModelGalvelio(ILoginService loginService, ILoginManager loginManager, ILanguageManager languageManager)
    {
        _loginService = loginService;
        LoginManager = loginManager;
        LanguageManager = languageManager;

        LoginCommand = new AsyncRelayCommand(OnLogin, CanLogin);
        RegisterCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync(RegistrationRoute)));
        BecomeCustomerCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync(OnboardingRoute)));
        RetryCommand = new AsyncRelayCommand(Load);

        PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(IsLoading))
            {
                LoginCommand.NotifyCanExecuteChanged();
            }
        };
    }

    public ILoginManager LoginManager { get; }

    public ILanguageManager LanguageManager { get; }

    public List<LoginUser> Users
    {
        get => _users;
        private set
        {
            if (SetProperty(ref _users, value))
            {
                OnPropertyChanged(nameof(HasUsers));
                OnPropertyChanged(nameof(HasSeveralUsers));
            }
        }
    }

    public bool HasUsers => Users.Count > 0;

    public bool HasSeveralUsers => Users.Count > 1;

    /// <summary>
    /// The user who logs in.
    /// </summary>
    public LoginUser SelectedUser
    {
        get => _selectedUser;
        set
        {
            if (SetProperty(ref _selectedUser, value))
            {
                ShowUserStatus();
                LoginCommand.NotifyCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// True while the users are being fetched.
    /// </summary>
    public bool IsInitializing
    {
        get => _isInitializing;
        private set => SetProperty(ref _isInitializing, value);
    }

    /// <summary>
    /// Another installation may be registered on this device.
    /// </summary>
    public bool CanRegister
    {
        get => _canRegister;
        private set => SetProperty(ref _canRegister, value);
    }

    public IAsyncRelayCommand LoginCommand { get; }

    public IAsyncRelayCommand RegisterCommand { get; }

    public IAsyncRelayCommand BecomeCustomerCommand { get; }

    public IAsyncRelayCommand RetryCommand { get; }

    protected override Task OnAppearingAsync() => Load();

    /// <summary>
    /// Fetches the users of the installation files on this device.
    /// </summary>
    public async Task Load()
    {
        IsInitializing = true;
        LoginManager.BackendUnavailableMessage = null;
        try
        {
            var result = await _loginService.InitializeLogin();
            if (result == null || result.HasError)
            {
                LoginManager.SetBackendUnavailableMessage(null, RetryCommand);
                return;
            }

            Users = result.LoginUsers ?? [];
            CanRegister = result.EnableNewRegistration || Users.Count == 0;
            SelectedUser = Users.FirstOrDefault(user => user.Preselect) ?? Users.FirstOrDefault();

            var announcements = Users.Select(user => user.Announcement).Where(announcement => announcement != null).ToList();
            LoginManager.Announcements = new ObservableCollection<ZalriFen.Frontend.Shared.Modules.Communication.Models.AnnouncementModel>(announcements);
            LoginManager.ShowAnnouncements = announcements.Count > 0;
        }
        catch (Exception exception)
        {
            LogHandler.LogException(exception);
            LoginManager.SetBackendUnavailableMessage(null, RetryCommand);
        }
        finally
        {
            IsInitializing = false;
        }
    }

    /// <summary>
    /// Only an active user who may authenticate logs in, and not while the page is busy or the app
    /// must be updated first.
    /// </summary>
    private bool CanLogin()
    {
        return !IsLoading && !LoginManager.IsCertificateExpired && SelectedUser is { CanAuthenticate: true, Status: LoginUserStatus.Actief };
    }

    private Task OnLogin()
    {
        return ExecuteBlockingAsync(async () =>
        {
            LoginManager.LoginUser = SelectedUser;
            await new PageNavigator<AuthenticationPage>()
                .AddParameter("title", LoginManager.LoginActionTitle ?? AppResources.login_action_title)
                .AddParameter("type", AuthenticationPageType.Login)
                .AddParameter("authenticationMode", SelectedUser.EnableFingerprintAuthentication ? AuthenticationModus.PreferBiometric : AuthenticationModus.PinOnly)
                .AddParameter("user", SelectedUser)
                .Navigate();
        });
    }

    /// <summary>
    /// A blocked installation or an expired registration is told on the page.
    /// </summary>
    private void ShowUserStatus()
    {
        var status = SelectedUser?.Status;
        LoginManager.ShowInstallationBlockedMessage = status == LoginUserStatus.Geblokeerd;
        LoginManager.InstallationBlockedMessage = status == LoginUserStatus.Geblokeerd
            ? new MessageModel { Type = MessageWidgetType.ERROR, DisplayType = MessageDisplayType.INLINE_TEXT, Title = AppResources.error_block_installation_title, Text = SelectedUser.Message?.Text }
            : null;

        if (status == LoginUserStatus.RegistratieVervallen)
        {
            LoginManager.SetCertificateExpiredMessage();
        }
        else
        {
            LoginManager.IsCertificateExpired = false;
            LoginManager.ShowCertificateExpiredMessage = false;
        }
    }
}
