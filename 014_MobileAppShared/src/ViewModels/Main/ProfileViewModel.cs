/*
 * Backs the profile tab. On appearance it reads two flags from PreferencesUtils, initialises the
 * profile manager, loads the user's subscriptions from the server, and picks the current one by
 * the number stored under MEM_KEY_CURRENT_SUBSCRIPTION. Switching goes through the sheet the view
 * opens on OpenSubscriptionSelectionInteraction. After the server accepts, the stored current
 * number and the professional flag that PaymentsViewModel also reads are rewritten, and the theme
 * is changed. The fraud action asks for confirmation, blocks online transactions through the
 * settings service, and then logs out through the logout processor. Most other commands are plain
 * routes built by Route.
 */
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Configuration;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using DrameLix.App;
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Models;

namespace MobileApp.Shared.ViewModels.Main;

/// <summary>
/// The profile tab: the subscription worked in (switched from a sheet when there are
/// several), and the ways into personal data, payments, security and the app's information. The
/// fraud action blocks online transactions and logs out.
/// </summary>
public class ProfileViewModel : BaseViewModel
{
    private readonly IUserAccountService _userAccountService;
    private readonly ISettingsService _settingsService;
    private readonly IPasswordManager _passwordManager;
    private readonly ILogoutProcessor _logoutProcessor;
    private readonly IAppManager _appManager;
    private List<UserAccountSelectionModel> _subscriptions = [];
    private UserAccountSelectionModel _currentSubscription;
    private bool _isProfessionalSubscription;
    private bool _isBankSwitchEnabled;

    public ProfileViewModel(IProfileManager profileManager, IUserAccountService userAccountService, ISettingsService settingsService, IPasswordManager passwordManager,
        ILogoutProcessor logoutProcessor, IAppManager appManager)
    {
        ProfileManager = profileManager;
        _userAccountService = userAccountService;
        _settingsService = settingsService;
        _passwordManager = passwordManager;
        _logoutProcessor = logoutProcessor;
        _appManager = appManager;

        ToPersonalDataCommand = Route("ProfilePersonalDataPage");
        ToBeneficiariesCommand = Route("ProfileBeneficiaryListPage");
        ToCommunicationPreferencesCommand = new AsyncRelayCommand(() => DisplayUtils.ShowPopup(AppResources.profile_overview_section_personal_communication, AppResources.general_available_soon));
        ExampleCommand = new AsyncRelayCommand(() => Task.CompletedTask);
        ToLimitsCommand = Route("ProfileLimitsPage");
        ToInstantPaymentCommand = Route("ProfileInstantPaymentPage");
        ToBankSwitchCommand = Route("BankSwitchIntroPage");
        // This runs inside ExecuteBlockingAsync without the try/catch that Route adds, so its
        // errors are not handed to HandleException here.
        ToChangePasswordCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => _passwordManager.ChangePasswordSignStart()));
        ToBiometricsCommand = Route("ProfileBiometricsPage");
        ToBlockInstallationCommand = Route("ProfileBlockInstallationPage");
        ToFraudCommand = new RelayCommand(OnFraud);
        ToAppInfoCommand = Route("ProfileAppInfoPage");
        ToLegalInfoCommand = Route("ProfileLegalInfoPage");
        // With no app manager, the command completes with false and opens nothing. Otherwise the
        // store is opened for this app's package name.
        ToAppRatingCommand = new AsyncRelayCommand(() => _appManager?.OpenAppStore(AppInfo.Current.PackageName) ?? Task.FromResult(false));
        // This is enabled only with more than one subscription. The Subscriptions setter
        // re-evaluates it whenever the list changes.
        ToSubscriptionSelectionCommand = new RelayCommand(() => OpenSubscriptionSelectionInteraction.Invoke(), () => HasMultipleSubscriptions);
        ChangeSubscriptionCommand = new AsyncRelayCommand<UserAccountSelectionModel>(OnChangeSubscription);
    }

    public IProfileManager ProfileManager { get; }

    /// <summary>
    /// The page opens the subscription sheet on this.
    /// </summary>
    public IInteraction OpenSubscriptionSelectionInteraction { get; } = new Interaction();

    public List<UserAccountSelectionModel> Subscriptions
    {
        get => _subscriptions;
        private set
        {
            // HasMultipleSubscriptions and the switch command's can-execute depend on the list, so
            // both are refreshed only when SetProperty reports a real change.
            if (SetProperty(ref _subscriptions, value))
            {
                OnPropertyChanged(nameof(HasMultipleSubscriptions));
                ToSubscriptionSelectionCommand.NotifyCanExecuteChanged();
            }
        }
    }

    public UserAccountSelectionModel CurrentSubscription
    {
        get => _currentSubscription;
        private set
        {
            // UserAccountName and AccessibilitySubscriptionDescription are computed from this
            // property, so their changes are raised with it.
            if (SetProperty(ref _currentSubscription, value))
            {
                OnPropertyChanged(nameof(UserAccountName));
                OnPropertyChanged(nameof(AccessibilitySubscriptionDescription));
            }
        }
    }

    public bool HasMultipleSubscriptions => Subscriptions.Count > 1;

    public string UserAccountName => CurrentSubscription?.UserAccountName;

    /// <summary>
    /// Trim removes the trailing spaces left by missing parts. For example, with a name and no
    /// description the result is the resource text, a space and the name.
    /// </summary>
    public string AccessibilitySubscriptionDescription => $"{AppResources.accessibility_subscription_description} {CurrentSubscription?.UserAccountName} {CurrentSubscription?.UserAccountDescription}".Trim();

    public string BiometricDescription => DeviceInfo.Current.Platform == DevicePlatform.iOS
        ? AppResources.profile_overview_section_security_biometrics_ios
        : AppResources.profile_overview_section_security_biometrics_android;

    public bool IsProfessionalSubscription
    {
        get => _isProfessionalSubscription;
        private set => SetProperty(ref _isProfessionalSubscription, value);
    }

    public bool IsBankSwitchEnabled
    {
        get => _isBankSwitchEnabled;
        private set => SetProperty(ref _isBankSwitchEnabled, value);
    }

    public IAsyncRelayCommand ToPersonalDataCommand { get; }
    public IAsyncRelayCommand ToBeneficiariesCommand { get; }
    public IAsyncRelayCommand ToCommunicationPreferencesCommand { get; }
    public IAsyncRelayCommand ExampleCommand { get; }
    public IAsyncRelayCommand ToLimitsCommand { get; }
    public IAsyncRelayCommand ToInstantPaymentCommand { get; }
    public IAsyncRelayCommand ToBankSwitchCommand { get; }
    public IAsyncRelayCommand ToChangePasswordCommand { get; }
    public IAsyncRelayCommand ToBiometricsCommand { get; }
    public IAsyncRelayCommand ToBlockInstallationCommand { get; }
    public IRelayCommand ToFraudCommand { get; }
    public IAsyncRelayCommand ToAppInfoCommand { get; }
    public IAsyncRelayCommand ToLegalInfoCommand { get; }
    public IAsyncRelayCommand ToAppRatingCommand { get; }
    public IRelayCommand ToSubscriptionSelectionCommand { get; }
    public IAsyncRelayCommand<UserAccountSelectionModel> ChangeSubscriptionCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        // Both flags are set before the blocking load, so they are in place even when loading the
        // profile fails.
        IsProfessionalSubscription = PreferencesUtils.GetBool("IsProfessionalSubscription");
        IsBankSwitchEnabled = PreferencesUtils.GetBool(AppConstants.FEATURE_FLAG_BANKSWITCH);
        await ExecuteBlockingAsync(async () =>
        {
            try
            {
                await ProfileManager.InitProfile();
                // A null answer gives an empty list, which disables
                // ToSubscriptionSelectionCommand.
                Subscriptions = (await _userAccountService.GetUserAccounts())?.ToList() ?? [];
                var current = PreferencesUtils.GetString(AppConstants.MEM_KEY_CURRENT_SUBSCRIPTION);
                // Falls back to the first subscription when the stored number is missing or not in
                // the list. An empty list leaves CurrentSubscription null.
                CurrentSubscription = Subscriptions.FirstOrDefault(subscription => subscription.UserAccountNumber == current) ?? Subscriptions.FirstOrDefault();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        });
    }

    /// <summary>
    /// Works on in another subscription: the server switches, then its settings and theme follow.
    /// </summary>
    private Task OnChangeSubscription(UserAccountSelectionModel subscription)
    {
        // No choice, or one equal to CurrentSubscription, only closes the sheet, with no server
        // call.
        if (subscription == null || subscription == CurrentSubscription)
        {
            return CloseBottomSheet();
        }

        return ExecuteBlockingAsync(async () =>
        {
            // The sheet is closed before the server call, so it is already gone when a failure
            // popup appears.
            await CloseBottomSheet();
            // On a refused switch nothing local changes: the stored number, the professional flag
            // and CurrentSubscription keep their old values.
            if (!await _userAccountService.ChangeUserAccount(subscription.UserAccountNumber))
            {
                await DisplayUtils.ShowPopup(AppResources.general_oops, AppResources.general_technical_difficulties);
                return;
            }

            PreferencesUtils.Set(AppConstants.MEM_KEY_CURRENT_SUBSCRIPTION, subscription.UserAccountNumber);
            // The flag is stored as whether the account type is Professional, then read back into
            // IsProfessionalSubscription so the property and the stored value agree.
            PreferencesUtils.Set("IsProfessionalSubscription", subscription.UserAccountType == ZalriFen.Frontend.Shared.Modules.UserAccount.Enums.UserAccountType.Professional);
            CurrentSubscription = subscription;
            IsProfessionalSubscription = PreferencesUtils.GetBool("IsProfessionalSubscription");
            ThemeManager.ChangeTheme(ThemeManager.Themes.Dynamic);
        });
    }

    /// <summary>
    /// Asks first; then online transactions are blocked and the user is logged out.
    /// </summary>
    private void OnFraud()
    {
        // Blocking and logging out run only after the user confirms. If the block call returns an
        // error, its message is shown and the user stays logged in.
        RequestBottomSheetConfirmation(AppResources.profile_fraud_info_bottom_sheet_title, AppResources.profile_fraud_info_bottom_sheet_description, async () =>
        {
            var result = await _settingsService.BlockOnlineTransactions();
            if (result.HasError)
            {
                await result.ShowControllerResultMessage();
                return;
            }

            await _logoutProcessor.Logout(true, AppResources.profile_fraud_block_confirmation_login);
        }, confirmText: AppResources.profile_fraud_info_bottom_sheet_button_confirm);
    }

    private IAsyncRelayCommand Route(string route)
    {
        // Each route command catches its own navigation errors and hands them to HandleException.
        return new AsyncRelayCommand(() => ExecuteBlockingAsync(async () =>
        {
            try
            {
                await Shell.Current.GoToAsync(route);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }));
    }
}
