/*
 * Holds the state and steps of three start-up flows as observable objects that pages bind to:
 * logging in, enrolling this device, and becoming a customer. Each manager calls its injected
 * services and stops at the first result with HasError, after handing that result to
 * ShowControllerResultMessage. Otherwise it stores the values it got in its observable properties
 * and moves on by route through NavigationUtils. Some values for a later step come from
 * PreferencesUtils keys, such as the Xs2a, Conectus and itsme data. Each manager's Reset clears
 * the state its own Reset lists, so its flow can start over.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Configuration;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Login;
using MobileApp.Shared.Models.Onboarding;
using MobileApp.Shared.Models.Register;
using MobileApp.Shared.Models.Startup;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using DrameLix.Extensions;
using DrameLix.Util;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Enums;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Models;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses;
using ZalriFen.Frontend.Shared.Modules.Registration.Enums;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Models;
using ZalriFen.Frontend.Shared.Modules.XS2A.Enums;

namespace MobileApp.Shared.Managers;

/// <summary>
/// Logging in after the PIN was signed: the subscription choice when there are several,
/// the session's settings, and where the app goes next (the overview, a third party's request, or
/// back to the partner that asked for the log-in).
/// </summary>
public partial class LoginManager(ILoginService loginService, IXS2AService xs2aService, IPSD2Manager psd2Manager) : ObservableObject, ILoginManager
{
    /// <summary>
    /// Setting this also runs OnStartupModeChanged, which sets the button title.
    /// CompleteLoginDefault reads it to choose the continuation after a successful log-in.
    /// </summary>
    [ObservableProperty]
    public partial StartupModus StartupMode { get; set; }

    /// <summary>
    /// Filled only when the log-in result demands a subscription choice. Reset empties it again.
    /// </summary>
    [ObservableProperty]
    public partial IEnumerable<UserAccountSelectionModel> Subscriptions { get; set; } = [];

    [ObservableProperty]
    public partial ILoginUser LoginUser { get; set; }

    /// <summary>
    /// Starts at the default title and is rewritten on every change of StartupMode.
    /// </summary>
    [ObservableProperty]
    public partial string LoginActionTitle { get; set; } = AppResources.login_action_title;

    [ObservableProperty]
    public partial ObservableCollection<AnnouncementModel> Announcements { get; set; } = [];

    [ObservableProperty]
    public partial MessageModel InstallationBlockedMessage { get; set; }

    [ObservableProperty]
    public partial MessageWithActionModel BackendUnavailableMessage { get; set; }

    /// <summary>
    /// SetCertificateExpiredMessage sets this together with ShowCertificateExpiredMessage. In the
    /// shown code only Reset sets them back to false.
    /// </summary>
    [ObservableProperty]
    public partial bool IsCertificateExpired { get; set; }

    [ObservableProperty]
    public partial bool ShowAnnouncements { get; set; }

    [ObservableProperty]
    public partial bool ShowInstallationBlockedMessage { get; set; }

    [ObservableProperty]
    public partial bool ShowCertificateExpiredMessage { get; set; }

    [ObservableProperty]
    public partial MessageModel CertificateExpiredMessage { get; set; }

    /// <summary>
    /// The CommunityToolkit source generator calls this after StartupMode takes a new value.
    /// </summary>
    partial void OnStartupModeChanged(StartupModus value)
    {
        // Only Xs2a gets its own title. Every other mode, Conectus included, gets the default
        // title.
        LoginActionTitle = value == StartupModus.Xs2a ? AppResources.login_action_title_xs2a : AppResources.login_action_title;
    }

    /// <summary>
    /// Several subscriptions are chosen from first; otherwise the log-in goes on as the start mode
    /// asks.
    /// </summary>
    public async Task CompleteLoginDefault(AttemptLoginResultGalvelio attemptLoginDefaultResult)
    {
        // A failed log-in is reported here, and nothing else in this method runs.
        if (attemptLoginDefaultResult.HasError)
        {
            await attemptLoginDefaultResult.ShowControllerResultMessage();
            return;
        }

        if (attemptLoginDefaultResult.MustSelectSubscription)
        {
            // The result's sequence is copied into a list before the subscription page is opened.
            // The method then returns without running any continuation.
            Subscriptions = attemptLoginDefaultResult.Subscriptions.ToList();
            await NavigationUtils.Navigate("SubscriptionSelectionPage");
            return;
        }

        // The switch picks one Task and awaits it once. For example, Conectus runs
        // OpenConectusAfterLogin, which itself runs ContinueAfterLoginDefault first.
        await (StartupMode switch
        {
            StartupModus.Xs2a => ContinueAfterLoginXs2A(),
            StartupModus.Conectus => OpenConectusAfterLogin(),
            _ => ContinueAfterLoginDefault()
        });
    }

    public async Task ContinueAfterLoginDefault()
    {
        // The theme change and navigation happen only after AfterLoginDefault succeeds.
        var result = await loginService.AfterLoginDefault();
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
            return;
        }

        ThemeManager.ChangeTheme(ThemeManager.Themes.Dynamic);
        // In .NET MAUI Shell, a route starting with "///" is absolute and replaces the navigation
        // stack, so the log-in pages cannot be reached by going back.
        await NavigationUtils.Navigate("///ServicesPage");
    }

    /// <summary>
    /// A third party's (PSD2) request: its consent decides between the accounts page and the payment
    /// page.
    /// </summary>
    public async Task ContinueAfterLoginXs2A()
    {
        var result = await loginService.AfterLoginXs2a();
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
            return;
        }

        // The token is null when no Xs2a data is stored. GetConsentInfo is then called with null.
        var xs2aIdentifier = PreferencesUtils.GetObject<Xs2aIntentDataModel>(AppConstants.MEM_KEY_XS2A_DATA)?.ScaSessionToken;
        var consent = await xs2aService.GetConsentInfo(xs2aIdentifier);
        if (consent.HasError)
        {
            await consent.ShowControllerResultMessage();
            return;
        }

        // The identifier is handed to psd2Manager only after the consent was read successfully.
        psd2Manager.XS2AIdentifier = xs2aIdentifier;
        // Only an Ais consent opens the accounts page. Every other consent type opens the payment
        // page.
        var page = consent.Response.ConsentType == ConsentType.Ais ? "PSD2AccountPage" : "PSD2PaymentPage";
        // The identifier is escaped for the query string, and null becomes an empty value.
        await NavigationUtils.Navigate($"{page}?xs2aIdentifier={Uri.EscapeDataString(xs2aIdentifier ?? string.Empty)}&consentId={consent.Response.ConsentId}");
    }

    /// <summary>
    /// After a log-in the partner asked for, the partner gets its token back.
    /// </summary>
    public async Task OpenConectusAfterLogin()
    {
        // ContinueAfterLoginDefault returns no success flag, so the token steps below run whether
        // or not it navigated.
        await ContinueAfterLoginDefault();

        var token = PreferencesUtils.GetObject<ConectusIntentDataModel>(AppConstants.MEM_KEY_CONECTUS_DATA)?.Token;
        // The stored data is removed before the token is checked. A stored token is therefore used
        // at most once, even when it is empty.
        PreferencesUtils.Remove(AppConstants.MEM_KEY_CONECTUS_DATA);
        if (!string.IsNullOrEmpty(token))
        {
            // The token is escaped and added as the query value, then the link is opened outside
            // the app.
            await Launcher.Default.OpenAsync($"{StartupConstants.URI_INTENT_CONECTUS_GOOGLE}?{StartupConstants.URI_QUERY_CONECTUS_TOKEN}={Uri.EscapeDataString(token)}");
        }
    }

    /// <summary>
    /// Builds a new warning on every call and sets both flags that show it.
    /// </summary>
    public void SetCertificateExpiredMessage()
    {
        IsCertificateExpired = true;
        ShowCertificateExpiredMessage = true;
        CertificateExpiredMessage = new MessageModel
        {
            Type = MessageWidgetType.WARNING,
            DisplayType = MessageDisplayType.INLINE_TEXT,
            Title = AppResources.login_update_required,
            Text = AppResources.login_update_required_info
        };
    }

    /// <summary>
    /// Title and Teaser each fall back on their own. An announcement with a Title but a null Teaser
    /// shows its own title with the general technical-difficulties text. A null announcement shows
    /// both default texts. The retry command passed in is only stored here.
    /// </summary>
    public void SetBackendUnavailableMessage(AnnouncementModel announcement, IAsyncRelayCommand action)
    {
        BackendUnavailableMessage = new MessageWithActionModel
        {
            Type = MessageWidgetType.ERROR,
            DisplayType = MessageDisplayType.INLINE_TEXT,
            Title = announcement?.Title ?? AppResources.login_message_server_unavailable_title,
            Text = announcement?.Teaser ?? AppResources.general_technical_difficulties,
            ActionText = AppResources.general_retry,
            Action = action
        };
    }

    /// <summary>
    /// Neither StartupMode nor LoginActionTitle is cleared here, so the start mode outlives a
    /// reset.
    /// </summary>
    public void Reset()
    {
        Subscriptions = [];
        LoginUser = null;
        Announcements = [];
        InstallationBlockedMessage = null;
        BackendUnavailableMessage = null;
        IsCertificateExpired = false;
        ShowAnnouncements = false;
        ShowInstallationBlockedMessage = false;
        ShowCertificateExpiredMessage = false;
        CertificateExpiredMessage = null;
    }
}

/// <summary>
/// Enrolling this device: the way chosen (itsme, a QR code from web banking or an office,
/// the codes received, or the professional app), the activation codes, then the security code set
/// twice, after which the server's confirmation is awaited.
/// </summary>
public partial class RegistrationManager(IRegistrationService registrationService, IItsmeService itsmeService, IPasswordProcessor passwordProcessor)
    : ObservableObject, IRegistrationManager
{
    /// <summary>
    /// How long to wait between two questions whether the user confirmed, and how often to ask.
    /// </summary>
    public static TimeSpan ConfirmationPollInterval { get; set; } = TimeSpan.FromSeconds(3);

    /// <summary>
    /// With the default interval of 3 seconds, 100 polls wait about 300 seconds in delays, plus the
    /// time of each request. The interval is static, so changing it affects every instance.
    /// </summary>
    public const int ConfirmationPollCount = 100;

    [ObservableProperty]
    public partial List<RegistrationType> AllowedRegistrationTypes { get; set; } = [];

    [ObservableProperty]
    public partial ItsMeIntentDataModel ItsmeIntentData { get; set; }

    /// <summary>
    /// Read anew on every access. Only NetworkAccess.Internet counts as online, and any exception
    /// from Connectivity counts as offline.
    /// </summary>
    public bool Online
    {
        get
        {
            try
            {
                return Connectivity.Current.NetworkAccess == NetworkAccess.Internet;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    [ObservableProperty]
    public partial bool IsFetchingItsmeData { get; set; }

    [ObservableProperty]
    public partial bool IsAcceptingSecurityCode { get; set; }

    [ObservableProperty]
    public partial bool HasJustOnboarded { get; set; }

    [ObservableProperty]
    public partial bool ShouldSkipConfirmation { get; set; }

    /// <summary>
    /// Chosen through OnSelectOption. RegistrationType and ContinueFlow both derive their behaviour
    /// from it.
    /// </summary>
    [ObservableProperty]
    public partial FlowSelectionType SelectedFlow { get; set; }

    [ObservableProperty]
    public partial string SubscriptionNumber { get; set; }

    [ObservableProperty]
    public partial string InstallationNumber { get; set; }

    [ObservableProperty]
    public partial string SecurityCode { get; set; }

    [ObservableProperty]
    public partial string ConfirmationCode { get; set; }

    [ObservableProperty]
    public partial bool HasAcceptedAccessibilityRisks { get; set; }

    [ObservableProperty]
    public partial bool IsBiometricsEnabled { get; set; }

    [ObservableProperty]
    public partial bool CanRetryItsme { get; set; }

    /// <summary>
    /// The registration type the chosen way registers with.
    /// </summary>
    public RegistrationType RegistrationType => SelectedFlow switch
    {
        FlowSelectionType.Itsme => RegistrationType.Itsme,
        FlowSelectionType.Online => RegistrationType.OnlineAtSelvezo,
        FlowSelectionType.Scan => RegistrationType.Office,
        _ => RegistrationType.ReceivedCodes
    };

    /// <summary>
    /// Takes the codes (and an itsme reference) from the link that opened the flow.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Returns the text of the first given key present with a non-null value, or null. For
        // example, a query holding only subscription_number = 123 gives "123".
        string Value(params string[] keys) => keys.Select(key => query.TryGetValue(key, out var value) ? value?.ToString() : null).FirstOrDefault(value => value != null);

        // A missing key leaves the number already held, so an earlier value is not wiped.
        SubscriptionNumber = Value("subscriptionNumber", "subscription_number") ?? SubscriptionNumber;
        InstallationNumber = Value("installationNumber", "installation_number") ?? InstallationNumber;

        var referenceId = Value("referenceId", "reference_id");
        if (referenceId != null)
        {
            // A new itsme intent replaces the old one only when a reference is present. Its action
            // may be null.
            ItsmeIntentData = new ItsMeIntentDataModel { ReferenceId = referenceId, Action = Value("action") };
        }
    }

    public void OnSelectOption(FlowSelectionType option)
    {
        SelectedFlow = option;
    }

    /// <summary>
    /// Starts the registration on the server and opens the chosen way: itsme, the scanner, the code
    /// entry or the professional choice.
    /// </summary>
    public async Task ContinueFlow()
    {
        // The professional choice opens a further selection page without starting a registration
        // on the server.
        if (SelectedFlow == FlowSelectionType.Pro)
        {
            await NavigationUtils.Navigate("RegistrationFlowSelectionProPage");
            return;
        }

        // Starts the registration with the type derived from SelectedFlow, before any way-specific
        // step.
        var started = await registrationService.StartRegistration(RegistrationType);
        if (started.HasError)
        {
            await started.ShowControllerResultMessage();
            return;
        }

        switch (SelectedFlow)
        {
            case FlowSelectionType.Itsme:
                var session = await itsmeService.CreateRegistrationSession();
                if (session.HasError)
                {
                    await session.ShowControllerResultMessage();
                    return;
                }

                // The reference is stored, as an empty string when the server sent none, before
                // the itsme URL is opened.
                PreferencesUtils.Set(AppConstants.MEM_KEY_ITSME_REFERENCE_ID, session.Response.ReferenceId ?? string.Empty);
                await Launcher.Default.OpenAsync(session.Response.Url);
                break;
            default:
                // Online and Scan read the numbers from the code web banking or the office shows
                // (ScanType.RegistrationOnline, RegistrationOffice); the sources hold no scanning
                // page, so these too are typed on the numbers page.
                await NavigationUtils.Navigate("RegistrationNumbersPage");
                break;
        }
    }

    /// <summary>
    /// Back from itsme: the bank gives the activation codes of the identified customer.
    /// </summary>
    public void ContinueAfterItsme(ItsMeIntentDataModel itsmeIntentData)
    {
        ItsmeIntentData = itsmeIntentData;
        // The fetch is started but not awaited, so this method returns at once while the fetch
        // keeps running.
        _ = FetchItsmeCodes();
    }

    public async Task FetchItsmeCodes()
    {
        // The finally block clears this busy flag on every path, including errors and exceptions.
        IsFetchingItsmeData = true;
        try
        {
            var info = await itsmeService.GetRegistrationInfo(ItsmeIntentData?.ReferenceId);
            // Only a failed fetch allows a retry, and a later success withdraws it.
            CanRetryItsme = info.HasError;
            if (info.HasError)
            {
                await info.ShowControllerResultMessage();
                return;
            }

            SubscriptionNumber = info.Response.UserAccountNumber;
            InstallationNumber = info.Response.InstallationNumberWithCheckDigit;
        }
        finally
        {
            IsFetchingItsmeData = false;
        }

        // Runs after the finally block, so the busy flag is already off. It is reached only when
        // the fetch succeeded, because a failure returns earlier.
        await ContinueWithRegistrationNumbers();
    }

    public async Task ContinueWithRegistrationNumbers()
    {
        // The numbers come from the link, from itsme or from the numbers page, and are checked on
        // the server before a security code is asked for.
        var result = await registrationService.CheckRegistrationNumbers(SubscriptionNumber, InstallationNumber);
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
            return;
        }

        await NavigationUtils.OpenAuthenticationPage(AppResources.registration_set_security_code, AuthenticationPageType.RegistrationSetSecurityCode, AuthenticationModus.PinOnly);
    }

    public async Task<bool> FinishSettingSecurityCode(string securityCode)
    {
        // An invalid code shows an inline error and leaves SecurityCode as it was.
        var validation = passwordProcessor.ValidatePassword(securityCode);
        if (!validation.IsValid)
        {
            await DisplayUtils.ShowInlineError(validation.ErrorMessage);
            return false;
        }

        // Kept so that FinishRepeatingSecurityCode can compare the repetition against it.
        SecurityCode = securityCode;
        await NavigationUtils.OpenAuthenticationPage(AppResources.onboarding_repeat_security_code, AuthenticationPageType.RegistrationRepeatSecurityCode, AuthenticationModus.PinOnly);
        return true;
    }

    /// <summary>
    /// With the code repeated alike, the new key is registered under it; then the server is asked
    /// until the user confirmed the registration, and the installation file is kept.
    /// </summary>
    public async Task<bool> FinishRepeatingSecurityCode(string repetition)
    {
        // The repetition is checked against the stored code before anything is sent.
        var validation = passwordProcessor.ValidatePasswordWithRepetition(SecurityCode, repetition);
        if (!validation.IsValid)
        {
            await DisplayUtils.ShowInlineError(validation.ErrorMessage);
            return false;
        }

        // Stays true during the request and the whole polling loop. The finally block clears it on
        // every exit.
        IsAcceptingSecurityCode = true;
        try
        {
            var posted = await registrationService.CheckSecurityCode(RegistrationType, SecurityCode);
            if (posted.HasError)
            {
                await posted.ShowControllerResultMessage();
                return false;
            }

            // Kept from the server's reply to the posted security code.
            ConfirmationCode = posted.Response.ConfirmationCode;

            // Asks up to ConfirmationPollCount times. The first error ends the loop with a
            // message, and Finished ends it with navigation to the log-in page.
            for (var poll = 0; poll < ConfirmationPollCount; poll++)
            {
                var confirmed = await registrationService.CheckConfirmationCodeStatus(IsBiometricsEnabled, SecurityCode);
                if (confirmed.HasError)
                {
                    await confirmed.ShowControllerResultMessage();
                    return false;
                }

                // Any result code other than Finished leads to a wait of ConfirmationPollInterval
                // and another question.
                if (confirmed.Response.ResultCode == RegistrationAction.Finished)
                {
                    await NavigationUtils.Navigate("///LoginPageGalvelio");
                    return true;
                }

                await Task.Delay(ConfirmationPollInterval);
            }

            // Reached when no poll reported Finished. It returns false without showing a message.
            return false;
        }
        finally
        {
            IsAcceptingSecurityCode = false;
        }
    }

    /// <summary>
    /// SelectedFlow and AllowedRegistrationTypes are not cleared here.
    /// </summary>
    public void Reset()
    {
        ItsmeIntentData = null;
        IsFetchingItsmeData = false;
        IsAcceptingSecurityCode = false;
        HasJustOnboarded = false;
        ShouldSkipConfirmation = false;
        SubscriptionNumber = null;
        InstallationNumber = null;
        SecurityCode = null;
        ConfirmationCode = null;
        HasAcceptedAccessibilityRisks = false;
        IsBiometricsEnabled = false;
        CanRetryItsme = false;
    }
}

/// <summary>
/// Becoming a customer: identified by itsme, then the personal data, office and
/// communication preferences of the new customer.
/// </summary>
public partial class OnboardingManager(IItsmeService itsmeService, IOnboardingService onboardingService) : ObservableObject, IOnboardingManager
{
    [ObservableProperty]
    public partial bool IsFetchingItsmeData { get; set; }

    [ObservableProperty]
    public partial ItsMeIntentDataModel ItsmeIntentData { get; set; }

    /// <summary>
    /// Starts as an empty object so that pages can bind to its fields. GetItsmeData fills Email and
    /// Phone only where they are still null.
    /// </summary>
    [ObservableProperty]
    public partial Personal Personal { get; set; } = new();

    [ObservableProperty]
    public partial Representative LegalRepresentative1 { get; set; }

    [ObservableProperty]
    public partial Representative LegalRepresentative2 { get; set; }

    [ObservableProperty]
    public partial OfficeInfoModel Office { get; set; }

    [ObservableProperty]
    public partial bool IsBiometricsEnabled { get; set; }

    [ObservableProperty]
    public partial string SecurityCode { get; set; }

    [ObservableProperty]
    public partial string ConfirmationCode { get; set; }

    /// <summary>
    /// The steps of the onboarding pages (the last, creating the customer, is step 11).
    /// </summary>
    public int MaxProgress => 11;

    [ObservableProperty]
    public partial ItsMeUserInfoModel ItsmeData { get; set; }

    [ObservableProperty]
    public partial byte[] Picture { get; set; }

    [ObservableProperty]
    public partial string Address { get; set; }

    /// <summary>
    /// Nullable, so it has a third state besides true and false. Reset puts it back to null.
    /// </summary>
    [ObservableProperty]
    public partial bool? HasDefaultCommunication { get; set; }

    [ObservableProperty]
    public partial bool CanContactOnline { get; set; }

    [ObservableProperty]
    public partial bool CanContactViaEmail { get; set; }

    [ObservableProperty]
    public partial bool IsInterestedInDailyBanking { get; set; }

    [ObservableProperty]
    public partial bool IsInterestedInCredit { get; set; }

    [ObservableProperty]
    public partial bool IsInterestedInSavingsAndInvestments { get; set; }

    [ObservableProperty]
    public partial bool IsInterestedInInsurance { get; set; }

    [ObservableProperty]
    public partial bool IsInterestedInNonProductRelatedCommunication { get; set; }

    [ObservableProperty]
    public partial bool IsInterestedInPersonalizedInfo { get; set; }

    [ObservableProperty]
    public partial bool HasAcceptedAccessibilityRisks { get; set; }

    [ObservableProperty]
    public partial bool IsCreatingProspect { get; set; }

    /// <summary>
    /// Passes the service call straight through without touching any state.
    /// </summary>
    public Task<GetOnboardingConfigResponse> GetLinks()
    {
        return onboardingService.GetOnboardingLinks();
    }

    public void ContinueAfterItsme(ItsMeIntentDataModel itsmeIntentData)
    {
        ItsmeIntentData = itsmeIntentData;
        // Navigation is queued on the dispatcher that GetDispatcher returns and is not awaited, so
        // this method returns before the page opens.
        _ = this.GetDispatcher().DispatchAsync(() => Shell.Current.GoToAsync("OnboardingItsmeDataPage"));
    }

    /// <summary>
    /// What itsme told of the user: name, picture and address, and e-mail and phone to start from.
    /// </summary>
    public async Task<ControllerResult<GetItsMeUserInfoResponse>> GetItsmeData()
    {
        IsFetchingItsmeData = true;
        try
        {
            var result = await itsmeService.GetUserInfo(ItsmeIntentData?.ReferenceId);
            // A failed result gives null info. The assignments below then clear ItsmeData, Picture
            // and Address.
            var info = result.HasError ? null : result.Response.ItsMeUserInfoModel;

            ItsmeData = info;
            // A null or empty picture string gives no picture. Otherwise the Base64 text is
            // decoded into bytes.
            Picture = string.IsNullOrEmpty(info?.PictureBase64) ? null : Convert.FromBase64String(info.PictureBase64);
            // Trim removes spaces and commas at both ends. A null street with postal code 1000 and
            // city X gives ", 1000 X", which trims to "1000 X".
            Address = info?.Address == null ? null : $"{info.Address.StreetAddress}, {info.Address.PostalCode} {info.Address.City}".Trim(' ', ',');
            if (info != null)
            {
                // Values the user already entered are kept, because the itsme values only fill
                // empty fields.
                Personal.Email ??= info.Email;
                Personal.Phone ??= info.PhoneNumber;
            }

            // The result is returned with any error, so the caller decides how to report it.
            return result;
        }
        finally
        {
            IsFetchingItsmeData = false;
        }
    }

    public void Reset()
    {
        ItsmeIntentData = null;
        // A new Personal instance replaces the old one, so bound pages receive a change
        // notification and start from empty fields.
        Personal = new Personal();
        LegalRepresentative1 = null;
        LegalRepresentative2 = null;
        Office = null;
        IsBiometricsEnabled = false;
        SecurityCode = null;
        ConfirmationCode = null;
        ItsmeData = null;
        Picture = null;
        Address = null;
        HasDefaultCommunication = null;
        CanContactOnline = false;
        CanContactViaEmail = false;
        IsInterestedInDailyBanking = false;
        IsInterestedInCredit = false;
        IsInterestedInSavingsAndInvestments = false;
        IsInterestedInInsurance = false;
        IsInterestedInNonProductRelatedCommunication = false;
        IsInterestedInPersonalizedInfo = false;
        HasAcceptedAccessibilityRisks = false;
        IsCreatingProspect = false;
    }
}
