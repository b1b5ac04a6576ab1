/*
 * Builds a prospect-creation request from the answers held in the shared onboarding manager,
 * submits it when the page appears, and then polls the prospect status until creation succeeds or
 * polling stops. On success it navigates to the completion page. Failed requests, stopped polling
 * and unexpected result codes clear the manager's IsCreatingProspect flag, and a failed request
 * also sets ErrorMessage for display. Retry sets the flag again and reruns the whole request.
 * Cancel ends onboarding and returns to the login route. Two further commands open localized URLs
 * in the browser, and every command runs through ExecuteBlockingAsync.
 */
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Services;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace MobileApp.Shared.ViewModels.Onboarding;

public class OnboardingCreationViewModel : BaseViewModel
{
    private readonly IOnboardingService _onboardingService;
    private IOnboardingManager _onboardingManager;
    private string _title;
    private string _errorMessage;

    /// <summary>
    /// Fixed step number for this page; if MaxProgress were 12, Title would read "11/12".
    /// </summary>
    public int Progress => 11;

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

    public string ErrorMessage
    {
        get => _errorMessage;
        set => SetProperty(ref _errorMessage, value);
    }

    public IAsyncRelayCommand RetryCommand { get; }
    public IAsyncRelayCommand CancelCommand { get; }
    public IAsyncRelayCommand VisitWebsiteCommand { get; }
    public IAsyncRelayCommand ContactCommand { get; }

    public OnboardingCreationViewModel(IOnboardingManager onboardingManager, IOnboardingService onboardingService)
    {
        OnboardingManager = onboardingManager;
        _onboardingService = onboardingService;
        // Computed once here, so a later change to MaxProgress does not update Title.
        Title = $"{Progress}/{onboardingManager.MaxProgress}";

        RetryCommand = new AsyncRelayCommand(OnRetry);
        CancelCommand = new AsyncRelayCommand(OnCancel);
        VisitWebsiteCommand = new AsyncRelayCommand(OnVisitWebsite);
        ContactCommand = new AsyncRelayCommand(OnContact);
    }

    /// <summary>
    /// Each appearance of the page submits a new creation request.
    /// </summary>
    protected override async Task OnAppearingAsync()
    {
        await CreateProspect();
    }

    public override void Reset()
    {
        base.Reset();
        // Restores the generic localized error text, so a server message from an earlier failure
        // does not stay on screen.
        ErrorMessage = AppResources.onboarding_creation_error;
    }

    private async Task OnRetry()
    {
        await ExecuteBlockingAsync(async () =>
        {
            try
            {
                // The flag is raised before rerunning because the failure and stop paths in
                // CreateProspect and CheckProspectCreationStatus lower it again.
                OnboardingManager.IsCreatingProspect = true;
                await CreateProspect();
            }
            catch (Exception exc)
            {
                // An exception skips the resets inside CreateProspect, so the flag is lowered here
                // instead.
                OnboardingManager.IsCreatingProspect = false;
                HandleException(exc);
            }
        });
    }

    private async Task OnCancel()
    {
        await ExecuteBlockingAsync(async () =>
        {
            try
            {
                await _onboardingService.EndOnboarding();
                // The leading "///" makes this an absolute Shell route, which replaces the
                // navigation stack instead of pushing onto it.
                await Shell.Current.GoToAsync("///LoginPageGalvelio");
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
        });
    }

    private async Task OnVisitWebsite()
    {
        await ExecuteBlockingAsync(async () =>
        {
            await Browser.OpenAsync(AppResources.general_status_page_url);
        });
    }

    private async Task OnContact()
    {
        await ExecuteBlockingAsync(async () =>
        {
            await Browser.OpenAsync(AppResources.error_unknown_action_contact_url);
        });
    }

    private async Task CreateProspect()
    {
        // Matches the stored country-of-birth name exactly against the service's country names. No
        // match gives null, and a null Iso is then sent. SingleOrDefault throws if two countries
        // share the name.
        var country = (await _onboardingService.GetCountries()).SingleOrDefault(x => x.Name == OnboardingManager.Personal.CountryOfBirth);
        // Every answer except HasDefaultCommunication is wrapped in a PreferenceAnswer.
        // ToAnswerModels turns the set into the form the service call takes.
        var communicationInfo = new CommunicationPreferences
        {
            CanContactOnline = new PreferenceAnswer { Value = OnboardingManager.CanContactOnline },
            CanContactViaEmail = new PreferenceAnswer { Value = OnboardingManager.CanContactViaEmail },
            HasDefaultCommunication = OnboardingManager.HasDefaultCommunication,
            IsInterestedInDailyBanking = new PreferenceAnswer { Value = OnboardingManager.IsInterestedInDailyBanking },
            IsInterestedInCredit = new PreferenceAnswer { Value = OnboardingManager.IsInterestedInCredit },
            IsInterestedInSavingsAndInvestments = new PreferenceAnswer { Value = OnboardingManager.IsInterestedInSavingsAndInvestments },
            IsInterestedInInsurance = new PreferenceAnswer { Value = OnboardingManager.IsInterestedInInsurance },
            IsInterestedInNonProductRelatedCommunication = new PreferenceAnswer { Value = OnboardingManager.IsInterestedInNonProductRelatedCommunication },
            IsInterestedInPersonalizedInfo = new PreferenceAnswer { Value = OnboardingManager.IsInterestedInPersonalizedInfo }
        };

        var prospect = await _onboardingService.CreateProspect(
            OnboardingManager.ItsmeIntentData.ReferenceId,
            OnboardingManager.Personal.Email,
            OnboardingManager.Personal.Phone,
            country?.Iso,
            OnboardingManager.Office.HashedId,
            communicationInfo.ToAnswerModels());

        if (prospect.HasError)
        {
            // Prefers the server's message; a null, empty or whitespace-only message falls back to
            // the localized default.
            ErrorMessage = !string.IsNullOrWhiteSpace(prospect.Message) ? prospect.Message : AppResources.onboarding_creation_error;
            OnboardingManager.IsCreatingProspect = false;
            return;
        }

        // Response is treated as non-null whenever HasError is false.
        await CheckProspectCreationStatus(prospect.Response!.HashedId);
    }

    /// <summary>
    /// Polls by recursion: while the result is in progress, with ContinuePolling set and a positive
    /// interval, it waits and calls itself. With a 2000 ms interval, for example, a status request
    /// goes out about every two seconds plus request time.
    /// </summary>
    private async Task CheckProspectCreationStatus(string hashedId)
    {
        var status = await _onboardingService.GetProspectStatus(hashedId);

        switch (status.ResultCode)
        {
            case ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums.GetProspectResultCode.ProspectCreationSuccess:
                await Shell.Current.GoToAsync("OnboardingCompletedPage");
                break;
            case ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums.GetProspectResultCode.ProspectCreationInProgress:
                if (status.ContinuePolling && status.PolingIntervalInMs > 0)
                {
                    await Task.Delay(status.PolingIntervalInMs);
                    await CheckProspectCreationStatus(hashedId);
                }
                else
                {
                    // Polling has been told to stop or has no usable interval, so the spinner flag
                    // is cleared while ErrorMessage is left as it was.
                    OnboardingManager.IsCreatingProspect = false;
                }
                break;
            default:
                // Any result code other than success or in-progress ends polling the same way.
                OnboardingManager.IsCreatingProspect = false;
                break;
        }
    }
}
