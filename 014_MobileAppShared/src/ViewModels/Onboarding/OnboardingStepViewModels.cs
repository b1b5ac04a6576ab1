using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Services;

namespace MobileApp.Shared.ViewModels.Onboarding;

/// <summary>
/// A numbered step of becoming a customer; the title shows it over the manager's
/// MaxProgress. The steps: 1 overview, 2 privacy, 3 agreement, 4 itsme, 5 itsme's data (or the
/// legal representatives), 6 political exposure, 7 taxability, 8 country of birth, 9 office,
/// 10 US person, 11 creating the customer.
/// </summary>
public abstract class OnboardingStepViewModel : BaseViewModel
{
    protected OnboardingStepViewModel(IOnboardingManager onboardingManager, int progress)
    {
        OnboardingManager = onboardingManager;
        Progress = progress;
        Title = $"{Progress}/{onboardingManager.MaxProgress}";
    }

    public IOnboardingManager OnboardingManager { get; }

    public int Progress { get; }

    public string Title { get; }

    /// <summary>
    /// A command opening the route (once at a time).
    /// </summary>
    protected IAsyncRelayCommand GoTo(string route) => new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync(route)));

    /// <summary>
    /// A command opening one of the bank's onboarding links.
    /// </summary>
    protected IAsyncRelayCommand OpenLink(Func<ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses.GetOnboardingConfigResponse, string> link) =>
        new AsyncRelayCommand(() => ExecuteBlockingAsync(async () =>
        {
            try
            {
                await Launcher.Default.OpenAsync(link(await OnboardingManager.GetLinks()));
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }));
}

/// <summary>
/// What becoming a customer in the app asks (itsme, an identity card, the nationality, the age):
/// yes goes on, no tells that it is not possible.
/// </summary>
public class OnboardingChecksOverviewViewModel : BaseViewModel
{
    public OnboardingChecksOverviewViewModel()
    {
        YesCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("OnboardingStepsPage")));
        NoCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("OnboardingNotPossiblePage")));
    }

    public IAsyncRelayCommand YesCommand { get; }

    public IAsyncRelayCommand NoCommand { get; }
}

/// <summary>
/// The customer relation and the general rules (online or as a file); agreeing goes on to the
/// language itsme speaks.
/// </summary>
public class OnboardingAgreementViewModel : OnboardingStepViewModel
{
    public OnboardingAgreementViewModel(IOnboardingManager onboardingManager) : base(onboardingManager, 3)
    {
        AgreeCommand = GoTo("OnboardingLanguagePage");
        ViewRulesCommand = OpenLink(links => links.UrlGeneralRules);
        DownloadRulesCommand = OpenLink(links => links.UrlGeneralRulesPdf);
    }

    public IAsyncRelayCommand AgreeCommand { get; }

    public IAsyncRelayCommand ViewRulesCommand { get; }

    public IAsyncRelayCommand DownloadRulesCommand { get; }
}

/// <summary>
/// The phone number to contact the new customer on (else the one itsme gave).
/// </summary>
public class OnboardingEditPhoneViewModel : BaseViewModel
{
    private readonly IOnboardingManager _onboardingManager;
    private string _phone;

    public OnboardingEditPhoneViewModel(IOnboardingManager onboardingManager)
    {
        _onboardingManager = onboardingManager;
        SaveCommand = new AsyncRelayCommand(() =>
        {
            _onboardingManager.Personal.Phone = Phone.Trim();
            return Shell.Current.GoToAsync("..");
        }, () => !string.IsNullOrWhiteSpace(Phone));
    }

    public string Phone
    {
        get => _phone;
        set
        {
            SetProperty(ref _phone, value);
            SaveCommand.NotifyCanExecuteChanged();
        }
    }

    public IAsyncRelayCommand SaveCommand { get; }

    protected override Task OnAppearingAsync()
    {
        Phone = _onboardingManager.Personal.Phone;
        return Task.CompletedTask;
    }
}

/// <summary>
/// The customer is created: the device is registered next, from the log-in page.
/// </summary>
public class OnboardingCompletedViewModel : BaseViewModel
{
    public OnboardingCompletedViewModel(IOnboardingService onboardingService)
    {
        ContinueCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(async () =>
        {
            await onboardingService.EndOnboarding();
            await Shell.Current.GoToAsync("///LoginPageGalvelio");
        }));
    }

    public IAsyncRelayCommand ContinueCommand { get; }
}
