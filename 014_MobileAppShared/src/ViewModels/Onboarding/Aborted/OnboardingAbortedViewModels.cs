using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Services;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums;

namespace MobileApp.Shared.ViewModels.Onboarding.Aborted;

/// <summary>
/// Becoming a customer in the app stopped (itsme cancelled or failed, under age, outside Belgium,
/// outdated or wrong data, political exposure, taxability): the ways on are an office, the remote
/// office, updating the data in itsme, or ending the session.
/// </summary>
public class OnboardingAbortedViewModel : BaseViewModel
{
    public OnboardingAbortedViewModel(IOfficeService officeService, IOnboardingManager onboardingManager, IOnboardingService onboardingService)
    {
        FindOfficeCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("OfficeSearchPage")));
        ContactRemoteOfficeCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => ContactRemoteOffice(officeService)));
        GoToItsmeCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(async () => await Launcher.Default.OpenAsync((await onboardingManager.GetLinks()).UrlItsMeUpdate)));
        StopSessionCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => EndOnboarding(onboardingService)));
    }

    public IAsyncRelayCommand FindOfficeCommand { get; }

    public IAsyncRelayCommand ContactRemoteOfficeCommand { get; }

    public IAsyncRelayCommand GoToItsmeCommand { get; }

    public IAsyncRelayCommand StopSessionCommand { get; }

    /// <summary>
    /// The remote office: its appointment page, else a call.
    /// </summary>
    public static async Task ContactRemoteOffice(IOfficeService officeService)
    {
        var contact = (await officeService.GetRemoteOffice())?.ContactInfo;
        if (!string.IsNullOrEmpty(contact?.UrlAppointment))
        {
            await Launcher.Default.OpenAsync(contact.UrlAppointment);
        }
        else if (!string.IsNullOrEmpty(contact?.PhoneNumber))
        {
            await Launcher.Default.OpenAsync($"tel:{contact.PhoneNumber}");
        }
    }

    /// <summary>
    /// Ends the onboarding session on the server and goes back to the log-in page.
    /// </summary>
    public static async Task EndOnboarding(IOnboardingService onboardingService)
    {
        await onboardingService.EndOnboarding();
        await Shell.Current.GoToAsync("///LoginPageGalvelio");
    }
}

/// <summary>
/// itsme tells the user is (or was) a customer already: by the kind, registering this device,
/// reactivating at an office, or nothing to do; going back ends the session.
/// </summary>
public class OnboardingAlreadyCustomerViewModel : BaseViewModel
{
    private readonly IOnboardingService _onboardingService;
    private GetItsMeUserInfoResultCode _alreadyCustomerType;

    public OnboardingAlreadyCustomerViewModel(IOnboardingService onboardingService)
    {
        _onboardingService = onboardingService;
        GoToLoginCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => OnboardingAbortedViewModel.EndOnboarding(_onboardingService)));
        ActionCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(OnAction));
    }

    public GetItsMeUserInfoResultCode AlreadyCustomerType
    {
        get => _alreadyCustomerType;
        set
        {
            _alreadyCustomerType = value;
            OnPropertyChanged(string.Empty);
        }
    }

    public string Title => AlreadyCustomerType switch
    {
        GetItsMeUserInfoResultCode.UserIsAlreadyClientReactivationRequired => AppResources.onboarding_customer_already_title_customer_before,
        GetItsMeUserInfoResultCode.UserIsAlreadyClientRefused => AppResources.onboarding_customer_already_title_refused,
        _ => AppResources.onboarding_customer_already_title_customer_now
    };

    public string Description => AlreadyCustomerType switch
    {
        GetItsMeUserInfoResultCode.UserIsAlreadyClientCanRegister => AppResources.onboarding_customer_already_description_register,
        GetItsMeUserInfoResultCode.UserIsAlreadyClientReactivationRequired => AppResources.onboarding_customer_already_description_reactivate,
        GetItsMeUserInfoResultCode.UserIsAlreadyClientRefused => AppResources.onboarding_customer_already_description_exit,
        _ => AppResources.onboarding_customer_already_description_no_action
    };

    /// <summary>
    /// Null when there is nothing to do.
    /// </summary>
    public string ActionLabel => AlreadyCustomerType switch
    {
        GetItsMeUserInfoResultCode.UserIsAlreadyClientCanRegister => AppResources.onboarding_customer_already_action_register,
        GetItsMeUserInfoResultCode.UserIsAlreadyClientReactivationRequired => AppResources.onboarding_customer_already_action_reactivate,
        GetItsMeUserInfoResultCode.UserIsAlreadyClientRefused => AppResources.onboarding_customer_already_action_exit,
        _ => null
    };

    public IAsyncRelayCommand GoToLoginCommand { get; }

    public IAsyncRelayCommand ActionCommand { get; }

    private async Task OnAction()
    {
        switch (AlreadyCustomerType)
        {
            case GetItsMeUserInfoResultCode.UserIsAlreadyClientCanRegister:
                await _onboardingService.EndOnboarding();
                await Shell.Current.GoToAsync("RegistrationFlowSelectionPage");
                break;
            case GetItsMeUserInfoResultCode.UserIsAlreadyClientReactivationRequired:
                await Shell.Current.GoToAsync("OfficeSearchPage");
                break;
            default:
                await OnboardingAbortedViewModel.EndOnboarding(_onboardingService);
                break;
        }
    }
}
