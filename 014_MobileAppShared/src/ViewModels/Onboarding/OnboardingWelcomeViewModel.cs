/*
 * Drives the entry screen where the user can start onboarding or registration and choose a
 * language. Starting onboarding resets the shared manager, asks the service to open a session,
 * loads offices into memory and pushes the intro page. The _isOnboarding field remembers that a
 * session was opened. When this screen appears again, OnAppearingAsync ends that session through
 * the service. Each appearance also aligns the active language with the device culture. The
 * language sheet opens through an Interaction and closes through CloseBottomSheet.
 */
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Attributes;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Login;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using Microsoft.Maui.Controls;

namespace MobileApp.Shared.ViewModels.Onboarding;

public class OnboardingWelcomeViewModel : BaseViewModel
{
    private readonly IOnboardingManager _onboardingManager;
    private readonly IOnboardingService _onboardingService;
    private readonly IOfficeService _officeService;

    /// <summary>
    /// Set to true only after StartOnboarding succeeds. It is cleared by Reset or when
    /// EndOnboarding returns true; a false result leaves it set, so the next appearance tries to
    /// end the session again.
    /// </summary>
    private bool _isOnboarding;
    private bool _isStartingOnboarding;
    private ILanguageManager _languageManager;
    private IInteraction _openLanguageSelectionInteraction;

    [ClearOnReset]
    public bool IsStartingOnboarding
    {
        get => _isStartingOnboarding;
        set => SetProperty(ref _isStartingOnboarding, value);
    }

    public ILanguageManager LanguageManager
    {
        get => _languageManager;
        set => SetProperty(ref _languageManager, value);
    }

    public IInteraction OpenLanguageSelectionInteraction
    {
        get => _openLanguageSelectionInteraction;
        set => SetProperty(ref _openLanguageSelectionInteraction, value);
    }

    public IAsyncRelayCommand StartOnboardingCommand { get; }
    public IAsyncRelayCommand StartRegistrationCommand { get; }
    /// <summary>
    /// This is a plain synchronous Command rather than an async relay command, matching the
    /// synchronous OnOpenLanguageSelection.
    /// </summary>
    public System.Windows.Input.ICommand OpenLanguageSelectionCommand { get; }
    public IAsyncRelayCommand CloseLanguageSelectionCommand { get; }

    public OnboardingWelcomeViewModel(
        ILanguageManager languageManager,
        IOnboardingManager onboardingManager,
        IOnboardingService onboardingService,
        IOfficeService officeService)
    {
        LanguageManager = languageManager;
        _onboardingManager = onboardingManager;
        _onboardingService = onboardingService;
        _officeService = officeService;

        _isOnboarding = false;

        StartOnboardingCommand = new AsyncRelayCommand(OnStartOnboarding);
        StartRegistrationCommand = new AsyncRelayCommand(OnStartRegistration);
        OpenLanguageSelectionCommand = new Command(OnOpenLanguageSelection);
        CloseLanguageSelectionCommand = new AsyncRelayCommand(OnCloseLanguageSelection);

        OpenLanguageSelectionInteraction = new Interaction();
    }

    protected override async Task OnAppearingAsync()
    {
        // Languages are matched on the two-letter ISO name only, so a device culture of "nl-BE"
        // selects a language whose culture is "nl-NL". If nothing matches, ActiveLanguage keeps
        // its current value.
        var culture = await LanguageUtils.GetCulture();
        Language? language = LanguageUtils.GetSupportedLanguages()?
            .FirstOrDefault(x => x?.Culture?.TwoLetterISOLanguageName == culture?.TwoLetterISOLanguageName);
        if (language != null)
        {
            LanguageManager.ActiveLanguage = language;
        }

        // Returning to this screen after onboarding started is taken as leaving the flow, so the
        // open session is ended.
        if (_isOnboarding)
        {
            if (await _onboardingService.EndOnboarding())
            {
                _isOnboarding = false;
            }
        }
    }

    public override void Reset()
    {
        base.Reset();
        _isOnboarding = false;
    }

    private async Task OnStartOnboarding()
    {
        await ExecuteBlockingAsync(async () =>
        {
            try
            {
                IsStartingOnboarding = true;
                // Clears the answers from any earlier attempt before a new session starts.
                _onboardingManager.Reset();
                // A false result skips navigation and clears the busy flag below, without showing
                // any error.
                if (await _onboardingService.StartOnboarding())
                {
                    _isOnboarding = true;
                    // Offices are loaded before leaving this screen, so a failure here is caught
                    // below and navigation is not reached.
                    await _officeService.LoadOfficesInMemory();
                    await Shell.Current.GoToAsync("OnboardingIntroPage");
                }
                // Not reached when an exception is thrown, so the catch below clears
                // IsStartingOnboarding then.
                IsStartingOnboarding = false;
            }
            catch (Exception exc)
            {
                IsStartingOnboarding = false;
                HandleException(exc);
            }
        });
    }

    private async Task OnStartRegistration()
    {
        await ExecuteBlockingAsync(async () =>
        {
            await Shell.Current.GoToAsync("RegistrationFlowSelectionPage");
        });
    }

    private void OnOpenLanguageSelection()
    {
        ExecuteBlocking(() =>
        {
            // The interaction is raised with a null argument.
            OpenLanguageSelectionInteraction.Invoke(null);
        });
    }

    private async Task OnCloseLanguageSelection()
    {
        await ExecuteBlockingAsync(async () =>
        {
            // Passes null to CloseBottomSheet.
            await CloseBottomSheet(null);
        });
    }
}
