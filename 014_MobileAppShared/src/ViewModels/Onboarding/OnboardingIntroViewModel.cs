/*
 * Drives the onboarding intro screen with three commands. Back pops one page, continue pushes the
 * checks overview page, and the SEPA command asks the onboarding manager for its links and opens
 * the SEPA URL with the system launcher. Only the SEPA path catches exceptions and passes them to
 * HandleException.
 */
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace MobileApp.Shared.ViewModels.Onboarding;

public class OnboardingIntroViewModel : BaseViewModel
{
    private readonly IOnboardingManager _onboardingManager;

    public IAsyncRelayCommand GoBackCommand { get; }
    public IAsyncRelayCommand ViewSepaCommand { get; }
    public IAsyncRelayCommand ContinueCommand { get; }

    public OnboardingIntroViewModel(IOnboardingManager onboardingManager)
    {
        _onboardingManager = onboardingManager;

        GoBackCommand = new AsyncRelayCommand(OnGoBack);
        ViewSepaCommand = new AsyncRelayCommand(OnViewSepa);
        ContinueCommand = new AsyncRelayCommand(OnContinue);
    }

    private async Task OnContinue()
    {
        await ExecuteBlockingAsync(async () =>
        {
            await Shell.Current.GoToAsync("OnboardingChecksOverviewPage");
        });
    }

    private async Task OnViewSepa()
    {
        await ExecuteBlockingAsync(async () =>
        {
            try
            {
                // The links are fetched on every tap; nothing is cached in this view model.
                var links = await _onboardingManager.GetLinks();
                await Launcher.OpenAsync(links.UrlSEPA);
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
        });
    }

    private async Task OnGoBack()
    {
        await ExecuteBlockingAsync(async () =>
        {
            await Shell.Current.GoToAsync("..");
        });
    }
}
