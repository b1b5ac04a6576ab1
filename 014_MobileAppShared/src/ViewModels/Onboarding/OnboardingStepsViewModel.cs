/*
 * Backs the first onboarding step: it shows a "current/maximum" progress title and offers one
 * command that pushes the privacy page.
 */
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using Microsoft.Maui.Controls;

namespace MobileApp.Shared.ViewModels.Onboarding;

public class OnboardingStepsViewModel : BaseViewModel
{
    private IOnboardingManager _onboardingManager;
    private string _title;

    public int Progress => 1;

    public IOnboardingManager OnboardingManager
    {
        get => _onboardingManager;
        set => SetProperty(ref _onboardingManager, value);
    }

    public string Title
    {
        get => _title;
        set => SetProperty(ref _title, value);
    }

    public IAsyncRelayCommand ContinueCommand { get; }

    public OnboardingStepsViewModel(IOnboardingManager onboardingManager)
    {
        OnboardingManager = onboardingManager;
        // With Progress fixed at 1, a MaxProgress of 12 gives "1/12". The title is set once at
        // construction.
        Title = $"{Progress}/{onboardingManager.MaxProgress}";

        ContinueCommand = new AsyncRelayCommand(OnContinue);
    }

    private async Task OnContinue()
    {
        await ExecuteBlockingAsync(async () =>
        {
            await Shell.Current.GoToAsync("OnboardingPrivacyPage");
        });
    }
}
