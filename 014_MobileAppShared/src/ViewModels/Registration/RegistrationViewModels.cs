using CommunityToolkit.Mvvm.Input;
using DrameLix.Util;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Register;
using MobileApp.Shared.Services;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Registration.Enums;

namespace MobileApp.Shared.ViewModels.Registration;

/// <summary>
/// The ways to enrol this device: itsme, a QR code (web banking or an office), the codes
/// received, or the professional choice. The ways the server allows are offered (all of them while
/// it named none); choosing one starts it.
/// </summary>
public class RegistrationFlowSelectionViewModel : BaseViewModel
{
    public RegistrationFlowSelectionViewModel(IRegistrationManager registrationManager)
    {
        RegistrationManager = registrationManager;
        SelectOptionCommand = new AsyncRelayCommand<FlowSelectionType>(option => ExecuteBlockingAsync(() =>
        {
            RegistrationManager.OnSelectOption(option);
            return RegistrationManager.ContinueFlow();
        }));
        NoCustomerYetCommand = new AsyncRelayCommand(() => Shell.Current.GoToAsync("RegistrationNoCustomerYetPage"));
    }

    public IRegistrationManager RegistrationManager { get; }

    public bool IsItsmeRegistrationAllowed => IsAllowed(RegistrationType.Itsme);

    public bool IsOnlineRegistrationAllowed => IsAllowed(RegistrationType.OnlineAtSelvezo);

    public bool IsScanRegistrationAllowed => IsAllowed(RegistrationType.Office);

    public bool IsNumbersRegistrationAllowed => IsAllowed(RegistrationType.ReceivedCodes);

    public string AccessibilityTextItsme => Describe(AppResources.registration_flow_itsme_name, AppResources.registration_flow_itsme_description);

    public string AccessibilityTextPro => Describe(AppResources.registration_flow_pro_pro_name, AppResources.registration_flow_pro_pro_description);

    public string AccessibilityTextOnline => Describe(AppResources.registration_flow_pro_online_name, AppResources.registration_flow_pro_online_description);

    public string AccessibilityTextScan => Describe(AppResources.registration_flow_scan_name, AppResources.registration_flow_scan_description);

    public string AccessibilityTextNumbers => Describe(AppResources.registration_flow_numbers_name, AppResources.registration_flow_numbers_description);

    public IAsyncRelayCommand<FlowSelectionType> SelectOptionCommand { get; }

    public IAsyncRelayCommand NoCustomerYetCommand { get; }

    protected override Task OnAppearingAsync()
    {
        OnPropertyChanged(string.Empty);
        return Task.CompletedTask;
    }

    private bool IsAllowed(RegistrationType type) => RegistrationManager.AllowedRegistrationTypes is not { Count: > 0 } types || types.Contains(type);

    private static string Describe(string name, string description) => $"{name}, {description}, {AppResources.accessibility_double_tap_to_select}";
}

/// <summary>
/// The ways to enrol a professional app.
/// </summary>
public class RegistrationFlowSelectionProViewModel(IRegistrationManager registrationManager) : RegistrationFlowSelectionViewModel(registrationManager);

/// <summary>
/// The activation codes: a subscription number (12 digits with a check) and an installation number
/// (11 digits with a check). A code is judged once complete while typing; Next asks both and has
/// the server check them.
/// </summary>
public class RegistrationNumbersViewModel : BaseViewModel
{
    public const int SubscriptionNumberLength = 12;
    public const int InstallationNumberLength = 11;

    private string _subscriptionNumberValidationMessage;
    private string _installationNumberValidationMessage;

    public RegistrationNumbersViewModel(IRegistrationManager registrationManager)
    {
        RegistrationManager = registrationManager;
        ConfirmCommand = new AsyncRelayCommand(OnConfirm);
        ContactCommand = new AsyncRelayCommand(() => Browser.Default.OpenAsync(AppResources.error_unknown_action_contact_url));
    }

    public IRegistrationManager RegistrationManager { get; }

    public string PlaceholderSubscriptionNumber => "0000 0000 0000";

    public string PlaceholderInstallationNumber => "00000000000";

    public string SubscriptionNumberValidationMessage
    {
        get => _subscriptionNumberValidationMessage;
        set => SetProperty(ref _subscriptionNumberValidationMessage, value);
    }

    public string InstallationNumberValidationMessage
    {
        get => _installationNumberValidationMessage;
        set => SetProperty(ref _installationNumberValidationMessage, value);
    }

    public IAsyncRelayCommand ConfirmCommand { get; }

    public IAsyncRelayCommand ContactCommand { get; }

    /// <summary>
    /// Complete: a code still too short is told too (else only a complete wrong code is).
    /// </summary>
    public bool ValidateSubscriptionNumber(bool complete = false)
    {
        SubscriptionNumberValidationMessage = Judge(RegistrationManager.SubscriptionNumber, SubscriptionNumberLength, UtilFormatting.IsSubscriptionNumber, complete,
            AppResources.registration_invalid_subscription_number_too_short, AppResources.registration_invalid_subscription_number);
        return SubscriptionNumberValidationMessage == null;
    }

    public bool ValidateInstallationNumber(bool complete = false)
    {
        InstallationNumberValidationMessage = Judge(RegistrationManager.InstallationNumber, InstallationNumberLength, UtilFormatting.IsValidInstallationNumber, complete,
            AppResources.registration_invalid_installation_number_too_short, AppResources.registration_invalid_installation_number);
        return InstallationNumberValidationMessage == null;
    }

    private static string Judge(string number, int length, Func<string, bool> isValid, bool complete, string tooShort, string invalid)
    {
        var digits = new string((number ?? string.Empty).Where(char.IsAsciiDigit).ToArray());
        if (digits.Length < length)
        {
            return complete ? tooShort : null;
        }

        return isValid(digits) ? null : invalid;
    }

    private Task OnConfirm()
    {
        var subscriptionValid = ValidateSubscriptionNumber(true);
        if (!ValidateInstallationNumber(true) || !subscriptionValid)
        {
            return Task.CompletedTask;
        }

        return ExecuteBlockingAsync(() => RegistrationManager.ContinueWithRegistrationNumbers());
    }
}

/// <summary>
/// Back from itsme: the codes of the identified customer are fetched (and can be fetched again
/// when that failed), after which the security code is set.
/// </summary>
public class RegistrationItsmeViewModel : BaseViewModel
{
    public RegistrationItsmeViewModel(IRegistrationManager registrationManager)
    {
        RegistrationManager = registrationManager;
        RetryCommand = new RelayCommand(Fetch);
    }

    public IRegistrationManager RegistrationManager { get; }

    public IRelayCommand RetryCommand { get; }

    protected override Task OnAppearingAsync()
    {
        if (!RegistrationManager.IsFetchingItsmeData && RegistrationManager.ItsmeIntentData != null)
        {
            Fetch();
        }

        return Task.CompletedTask;
    }

    private void Fetch() => RegistrationManager.ContinueAfterItsme(RegistrationManager.ItsmeIntentData);
}

/// <summary>
/// Not a customer yet: become one in the app, or at an office (also the remote office).
/// </summary>
public class RegistrationNoCustomerYetViewModel : BaseViewModel
{
    public RegistrationNoCustomerYetViewModel(IOfficeService officeService)
    {
        BecomeCustomerCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("OnboardingWelcomePage")));
        FindOfficeCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("OfficeSearchPage")));
        ContactRemoteOfficeCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Onboarding.Aborted.OnboardingAbortedViewModel.ContactRemoteOffice(officeService)));
    }

    public MessageModel Info { get; } = new() { Type = MessageWidgetType.INFO, DisplayType = MessageDisplayType.INLINE_TEXT, Text = AppResources.registration_no_customer };

    public IAsyncRelayCommand BecomeCustomerCommand { get; }

    public IAsyncRelayCommand FindOfficeCommand { get; }

    public IAsyncRelayCommand ContactRemoteOfficeCommand { get; }
}
