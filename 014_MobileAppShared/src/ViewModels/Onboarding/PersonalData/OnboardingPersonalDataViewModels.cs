using System.Globalization;
using CommunityToolkit.Mvvm.Input;
using DrameLix.Util;
using MobileApp.Shared.Configuration;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Onboarding;
using MobileApp.Shared.Services;
using MobileApp.Shared.Views.Phone.Onboarding;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums;

namespace MobileApp.Shared.ViewModels.Onboarding.PersonalData;

/// <summary>
/// The privacy statement: agreeing goes on to the agreement.
/// </summary>
public class OnboardingPrivacyViewModel : OnboardingStepViewModel
{
    public OnboardingPrivacyViewModel(IOnboardingManager onboardingManager) : base(onboardingManager, 2)
    {
        ContinueCommand = GoTo("OnboardingAgreementPage");
        ViewPolicyCommand = OpenLink(links => links.UrlPrivacyPolicy);
    }

    public IAsyncRelayCommand ContinueCommand { get; }

    public IAsyncRelayCommand ViewPolicyCommand { get; }
}

/// <summary>
/// The language (itsme may speak another): choosing sets the app's language.
/// </summary>
public class OnboardingLanguageViewModel : BaseViewModel
{
    public OnboardingLanguageViewModel(ILanguageManager languageManager)
    {
        LanguageManager = languageManager;
        ContinueCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("OnboardingItsmeStartPage")));
    }

    public ILanguageManager LanguageManager { get; }

    public IAsyncRelayCommand ContinueCommand { get; }

    protected override Task OnAppearingAsync()
    {
        return LanguageManager.SupportedLanguages.Count == 0 ? LanguageManager.Init(true) : Task.CompletedTask;
    }
}

/// <summary>
/// Identification by itsme: the bank opens an itsme session and the itsme app; itsme comes back
/// through a link with the reference (OnboardingManager.ContinueAfterItsme).
/// </summary>
public class OnboardingItsmeStartViewModel : OnboardingStepViewModel
{
    public OnboardingItsmeStartViewModel(IOnboardingManager onboardingManager, IItsmeService itsmeService) : base(onboardingManager, 4)
    {
        OpenItsmeCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(async () =>
        {
            var session = await itsmeService.CreateOnboardingSession();
            if (session.HasError)
            {
                await session.ShowControllerResultMessage();
                return;
            }

            OnboardingManager.ItsmeIntentData = null;
            PreferencesUtils.Set(AppConstants.MEM_KEY_ITSME_REFERENCE_ID, session.Response.ReferenceId ?? string.Empty);
            await Launcher.Default.OpenAsync(session.Response.Url);
        }));
    }

    public IAsyncRelayCommand OpenItsmeCommand { get; }
}

/// <summary>
/// What itsme told of the user, to check before going on. An answer other than success leads to
/// the page saying why the user cannot become a customer in the app (or is one already).
/// </summary>
public class OnboardingItsmeDataViewModel : OnboardingStepViewModel
{
    public OnboardingItsmeDataViewModel(IOnboardingManager onboardingManager) : base(onboardingManager, 5)
    {
        NextCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("OnboardingPoliticalExposurePage")), () => OnboardingManager.ItsmeData != null);
    }

    public string Name => OnboardingManager.ItsmeData == null ? null : $"{OnboardingManager.ItsmeData.GivenName} {OnboardingManager.ItsmeData.FamilyName}".Trim();

    public string BirthDate => OnboardingManager.ItsmeData == null ? null : UtilFormatting.FormatDate(OnboardingManager.ItsmeData.BirthDate, UtilFormatting.DateTimeFormat.DdMMyyyy);

    public string Nationality => OnboardingManager.ItsmeData?.Nationality;

    public string Address => OnboardingManager.Address;

    public string Email => OnboardingManager.Personal.Email;

    public string Phone => OnboardingManager.Personal.Phone;

    public IAsyncRelayCommand NextCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        if (OnboardingManager.ItsmeData == null && !OnboardingManager.IsFetchingItsmeData)
        {
            var result = await OnboardingManager.GetItsmeData();
            var refusal = RefusalPage(result.Response?.ResultCode);
            if (refusal != null)
            {
                await Shell.Current.GoToAsync(refusal, new Dictionary<string, object> { ["alreadyCustomerType"] = result.Response.ResultCode });
            }
            else if (result.HasError)
            {
                await result.ShowControllerResultMessage();
            }
        }

        OnPropertyChanged(string.Empty);
        NextCommand.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// The page telling why itsme's answer stops the onboarding; null for success (or no answer).
    /// </summary>
    public static string RefusalPage(GetItsMeUserInfoResultCode? code) => code switch
    {
        null or GetItsMeUserInfoResultCode.Success => null,
        GetItsMeUserInfoResultCode.ItsmeCancelled => "OnboardingCancelledPage",
        GetItsMeUserInfoResultCode.OnboardingRefusedUserIsNotAdult => "OnboardingUnderagePage",
        GetItsMeUserInfoResultCode.OnboardingRefusedUserIsNotBelgian or GetItsMeUserInfoResultCode.OnboardingRefusedUserHasNoBelgianDomicile => "OnboardingOutsideBelgiumPage",
        GetItsMeUserInfoResultCode.OnboardingRefusedEidValidityDateInvalid => "OnboardingOutdatedPage",
        GetItsMeUserInfoResultCode.OnboardingRefusedUserItsmeInfoInvalid => "OnboardingNotPossiblePage",
        GetItsMeUserInfoResultCode.UserIsAlreadyClientCanRegister or GetItsMeUserInfoResultCode.UserIsAlreadyClientCannotRegister
            or GetItsMeUserInfoResultCode.UserIsAlreadyClientReactivationRequired or GetItsMeUserInfoResultCode.UserIsAlreadyClientRefused => nameof(OnboardingAlreadyCustomerPage),
        _ => "OnboardingFailedPage"
    };
}

/// <summary>
/// The legal representatives of a minor: the first is required, the second when begun must be
/// complete; a date of birth is written dd/MM/yyyy.
/// </summary>
public class OnboardingLegalRepresentativeViewModel : OnboardingStepViewModel
{
    private readonly string[] _values = new string[6];

    public OnboardingLegalRepresentativeViewModel(IOnboardingManager onboardingManager) : base(onboardingManager, 5)
    {
        NextCommand = new AsyncRelayCommand(OnNext, CanGoNext);
    }

    public string FirstName1 { get => _values[0]; set => Set(0, value); }

    public string LastName1 { get => _values[1]; set => Set(1, value); }

    public string DateOfBirth1 { get => _values[2]; set => Set(2, value); }

    public string FirstName2 { get => _values[3]; set => Set(3, value); }

    public string LastName2 { get => _values[4]; set => Set(4, value); }

    public string DateOfBirth2 { get => _values[5]; set => Set(5, value); }

    public IAsyncRelayCommand NextCommand { get; }

    private bool CanGoNext() => IsComplete(0) && (IsEmpty(3) || IsComplete(3));

    private bool IsEmpty(int first) => _values.Skip(first).Take(3).All(string.IsNullOrWhiteSpace);

    private bool IsComplete(int first) =>
        !string.IsNullOrWhiteSpace(_values[first]) && !string.IsNullOrWhiteSpace(_values[first + 1])
        && DateTime.TryParseExact(_values[first + 2]?.Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var born) && born < DateTime.Today;

    private void Set(int index, string value)
    {
        _values[index] = value;
        NextCommand.NotifyCanExecuteChanged();
    }

    private Task OnNext()
    {
        OnboardingManager.LegalRepresentative1 = new Representative { FirstName = FirstName1.Trim(), LastName = LastName1.Trim() };
        OnboardingManager.LegalRepresentative2 = IsEmpty(3) ? null : new Representative { FirstName = FirstName2.Trim(), LastName = LastName2.Trim() };
        return ExecuteBlockingAsync(() => Shell.Current.GoToAsync("OnboardingPoliticalExposurePage"));
    }
}

/// <summary>
/// A politically exposed person cannot become a customer in the app.
/// </summary>
public class OnboardingPoliticalExposureViewModel : OnboardingStepViewModel
{
    public OnboardingPoliticalExposureViewModel(IOnboardingManager onboardingManager) : base(onboardingManager, 6)
    {
        YesCommand = GoTo("OnboardingPoliticalExposureAbortedPage");
        NoCommand = GoTo("OnboardingTaxabilityPage");
    }

    public IAsyncRelayCommand YesCommand { get; }

    public IAsyncRelayCommand NoCommand { get; }
}

/// <summary>
/// Someone taxable outside Belgium cannot become a customer in the app.
/// </summary>
public class OnboardingTaxabilityViewModel : OnboardingStepViewModel
{
    public OnboardingTaxabilityViewModel(IOnboardingManager onboardingManager) : base(onboardingManager, 7)
    {
        YesCommand = GoTo("OnboardingTaxibilityAbortedPage");
        NoCommand = GoTo("OnboardingCountrySelectionPage");
    }

    public IAsyncRelayCommand YesCommand { get; }

    public IAsyncRelayCommand NoCommand { get; }
}

/// <summary>
/// A US person (nationality, residence, the substantial presence test) cannot become a customer in
/// the app; the others go on to creating the customer.
/// </summary>
public class OnboardingUSPersonViewModel : OnboardingStepViewModel
{
    public OnboardingUSPersonViewModel(IOnboardingManager onboardingManager) : base(onboardingManager, 10)
    {
        YesCommand = GoTo("OnboardingTaxibilityAbortedPage");
        NoCommand = GoTo("OnboardingCreationPage");
        ViewIrsCommand = OpenLink(links => links.UrlInternalRevenueService);
    }

    public IAsyncRelayCommand YesCommand { get; }

    public IAsyncRelayCommand NoCommand { get; }

    public IAsyncRelayCommand ViewIrsCommand { get; }
}
