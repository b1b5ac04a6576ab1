/*
 * View models behind the profile pages: each loads what it shows through the profile manager when
 * its page appears, and any failure there goes to HandleException. Changes go out through the
 * settings or user service, and after a successful change the page calls the manager's load again
 * so later pages read the new state. The toggle pages compare the switch with the server's flag on
 * confirm. No change closes the page, switching on hands over to a signer, and switching off is a
 * single call followed by a reload and closing. The contact-detail pages share one base that
 * validates, sends and reloads, and blocking the installation chains server removal, local
 * blocking and logout.
 */
using System.Net.Mail;
using System.Reflection;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using MobileApp.Shared.Utils;
using DrameLix;
using DrameLix.Session;
using QuaroNo.Mobile;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Settings.Enums;
using ZalriFen.Frontend.Shared.Modules.Settings.Models;

namespace MobileApp.Shared.ViewModels.Profile;

// The pages of the profile tab: app information, legal texts, personal data and its
// updates, biometric log-in, instant payments and blocking this installation.

/// <summary>
/// The app's information: versions, the subscription, card and installation numbers and the session;
/// the build's date, machine and user where the build stamped them.
/// </summary>
public class ProfileAppInfoViewModel(IProfileManager profileManager, IPlatform platform, ISession session) : BaseViewModel
{
    public IProfileManager ProfileManager { get; } = profileManager;

    /// <summary>
    /// Null when the platform has no update manager or it returns no app info; OsVersion behaves
    /// the same with the device info.
    /// </summary>
    public string AppVersion => platform.UpdateManager?.GetAppInfo()?.VersionName;

    public string OsVersion => platform.UpdateManager?.GetDeviceInfo()?.VersionName;

    public string SessionId => session.SessionId;

    /// <summary>
    /// The three build stamps are read from assembly metadata attributes by key, so each is null
    /// when the build did not add that key.
    /// </summary>
    public string BuildDate => BuildStamp("BuildDate");

    public string MachineName => BuildStamp("BuildMachine");

    public string UserName => BuildStamp("BuildUser");

    protected override Task OnAppearingAsync() => ExecuteBlockingAsync(async () =>
    {
        try
        {
            await ProfileManager.InitAboutInfo();
            // SessionId is read straight from the session and has no change notification of its
            // own, so it is raised here to make the page read it again each time it appears.
            OnPropertyChanged(nameof(SessionId));
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    });

    /// <summary>
    /// Takes the first AssemblyMetadataAttribute on this assembly whose key matches exactly; with
    /// duplicate keys the first one found wins, and with none the result is null.
    /// </summary>
    private static string BuildStamp(string key) =>
        typeof(ProfileAppInfoViewModel).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(attribute => attribute.Key == key)?.Value;
}

/// <summary>
/// The regulations, copyright and privacy texts, each opened at the address the server gives.
/// </summary>
public class ProfileLegalInfoViewModel : BaseViewModel
{
    public ProfileLegalInfoViewModel(IProfileManager profileManager)
    {
        ProfileManager = profileManager;
        // Each command captures only a selector and reads the about info when it runs, which is
        // why the commands can be created before InitAboutInfo has loaded anything.
        OpenGeneralRegulationsCommand = Open(about => about.GeneralRegulationsUri);
        OpenMobileRegulationsCommand = Open(about => about.MobileRegulationsUri);
        OpenCopyrightReferencesCommand = Open(about => about.CopyrightUri);
        OpenPrivacyStatementCommand = Open(about => about.PrivacyStatementUri);
    }

    public IProfileManager ProfileManager { get; }

    public IAsyncRelayCommand OpenGeneralRegulationsCommand { get; }
    public IAsyncRelayCommand OpenMobileRegulationsCommand { get; }
    public IAsyncRelayCommand OpenCopyrightReferencesCommand { get; }
    public IAsyncRelayCommand OpenPrivacyStatementCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        try
        {
            await ProfileManager.InitAboutInfo();
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    }

    private IAsyncRelayCommand Open(Func<ZalriFen.Frontend.Shared.Modules.Settings.Responses.About.GetAboutInfoResponse, string> uri) => new AsyncRelayCommand(async () =>
    {
        // A missing about info and a missing or empty address both end in the generic
        // technical-difficulties popup instead of opening the browser.
        var address = ProfileManager.AboutInfo == null ? null : uri(ProfileManager.AboutInfo);
        if (string.IsNullOrEmpty(address))
        {
            await DisplayUtils.ShowPopup(AppResources.general_oops, AppResources.general_technical_difficulties);
            return;
        }

        await Browser.Default.OpenAsync(address);
    });
}

/// <summary>
/// The customer's data as the bank knows it, and the ways to change the e-mail address and the
/// phone numbers.
/// </summary>
public class ProfilePersonalDataViewModel : BaseViewModel
{
    public ProfilePersonalDataViewModel(IProfileManager profileManager)
    {
        ProfileManager = profileManager;
        // Each navigation runs inside ExecuteBlockingAsync and pushes the named route onto the
        // current stack; the update pages return here with "..".
        ToUpdateEmailCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("ProfileUpdateEmailPage")));
        ToUpdatePhoneNumberCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("ProfileUpdatePhoneNumberPage")));
        ToUpdateCellPhoneNumberCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("ProfileUpdateCellPhoneNumberPage")));
    }

    public IProfileManager ProfileManager { get; }

    public IAsyncRelayCommand ToUpdateEmailCommand { get; }
    public IAsyncRelayCommand ToUpdatePhoneNumberCommand { get; }
    public IAsyncRelayCommand ToUpdateCellPhoneNumberCommand { get; }

    protected override Task OnAppearingAsync() => ExecuteBlockingAsync(async () =>
    {
        try
        {
            // Passes true, as the update pages do after a successful save, while an update page's
            // own load calls InitCustomerInfo without an argument.
            await ProfileManager.InitCustomerInfo(true);
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    });
}

/// <summary>
/// Changing one contact detail of the customer: the page shows the current value; saving sends the
/// new one, and on success the customer data is fetched again and the page closes. What the server
/// refuses is shown in the page's message bar.
/// </summary>
public abstract partial class ProfileUpdateViewModel : BaseViewModel
{
    /// <summary>
    /// Which customer field UpdateCustomerInfo changes; each subclass fixes it.
    /// </summary>
    private readonly ProfileAttribute _attribute;
    private readonly ISettingsService _settingsService;

    protected ProfileUpdateViewModel(IProfileManager profileManager, ISettingsService settingsService, ProfileAttribute attribute)
    {
        ProfileManager = profileManager;
        _settingsService = settingsService;
        _attribute = attribute;
        // Save stays disabled while Value is null, empty or whitespace; the
        // NotifyCanExecuteChangedFor attribute on Value re-evaluates this on every change.
        SaveCommand = new AsyncRelayCommand(OnSave, () => !string.IsNullOrWhiteSpace(Value));
    }

    public IProfileManager ProfileManager { get; }

    public IAsyncRelayCommand SaveCommand { get; }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    protected partial string Value { get; set; }

    /// <summary>
    /// The name the page binds the value under.
    /// </summary>
    protected abstract string ValueName { get; }

    /// <summary>
    /// Pages bind to the subclass's named wrapper (Email, PhoneNumber, CellPhoneNumber) rather than
    /// the protected Value, so each change of Value also raises that name to refresh the binding.
    /// </summary>
    partial void OnValueChanged(string value) => OnPropertyChanged(ValueName);

    protected abstract string CurrentValue(CustomerInfoModel customer);

    /// <summary>
    /// The message telling why the value cannot be sent; null when it can.
    /// </summary>
    protected virtual string Validate(string value) => null;

    protected override async Task OnAppearingAsync()
    {
        try
        {
            await ProfileManager.InitCustomerInfo();
            // With no customer info the field stays empty, which also keeps Save disabled.
            Value = ProfileManager.CustomerInfo == null ? null : CurrentValue(ProfileManager.CustomerInfo);
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    }

    private Task OnSave() => ExecuteBlockingAsync(async () =>
    {
        var value = Value?.Trim();
        var error = Validate(value);
        if (error != null)
        {
            // A validation failure is shown in the message bar and nothing is sent.
            MessageHandler.Show(AppResources.general_oops, error, MessageWidgetType.ERROR);
            return;
        }

        // Clears an earlier validation message before the request so it does not stay on screen
        // next to the server's answer.
        MessageHandler.Hide();
        try
        {
            var result = await _settingsService.UpdateCustomerInfo(_attribute, value);
            if (result.HasError)
            {
                // On a refused update the page stays open with the typed value, so the user can
                // correct it and save again.
                await result.ShowControllerResultMessage();
                return;
            }

            // The customer info is loaded again before closing so the personal data page shows the
            // new value.
            await ProfileManager.InitCustomerInfo(true);
            await Shell.Current.GoToAsync("..");
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    });
}

public partial class ProfileUpdateEmailViewModel(IProfileManager profileManager, ISettingsService settingsService)
    : ProfileUpdateViewModel(profileManager, settingsService, ProfileAttribute.EmailAddress)
{
    public string Email
    {
        get => Value;
        set => Value = value;
    }

    protected override string ValueName => nameof(Email);

    protected override string CurrentValue(CustomerInfoModel customer) => customer.Email;

    /// <summary>
    /// An address of one mailbox, nothing around it.
    /// </summary>
    protected override string Validate(string value) =>
        MailAddress.TryCreate(value, out var address) && address.Address == value && address.Host.Contains('.') ? null : AppResources.email_validation_error_invalid;
}

public partial class ProfileUpdatePhoneNumberViewModel(IProfileManager profileManager, ISettingsService settingsService)
    : ProfileUpdateViewModel(profileManager, settingsService, ProfileAttribute.PhoneNumber)
{
    public string PhoneNumber
    {
        get => Value;
        set => Value = value;
    }

    protected override string ValueName => nameof(PhoneNumber);

    /// <summary>
    /// Phone numbers have no Validate override, so any non-blank trimmed text is sent.
    /// </summary>
    protected override string CurrentValue(CustomerInfoModel customer) => customer.PhoneNumber;
}

public partial class ProfileUpdateCellPhoneNumberViewModel(IProfileManager profileManager, ISettingsService settingsService)
    : ProfileUpdateViewModel(profileManager, settingsService, ProfileAttribute.CellPhoneNumber)
{
    public string CellPhoneNumber
    {
        get => Value;
        set => Value = value;
    }

    protected override string ValueName => nameof(CellPhoneNumber);

    protected override string CurrentValue(CustomerInfoModel customer) => customer.CellphoneNumber;
}

/// <summary>
/// Log-in with fingerprint or face: offered where the device has a sensor the user enrolled in.
/// Switching it on is signed with the PIN (which the device then keeps); switching it off is one call.
/// </summary>
public partial class ProfileBiometricsViewModel : BaseViewModel
{
    private readonly ISettingsService _settingsService;
    private readonly IProfileBiometricsSigner _signer;
    private readonly IPlatform _platform;

    public ProfileBiometricsViewModel(IProfileManager profileManager, ISettingsService settingsService, IProfileBiometricsSigner signer, IPlatform platform)
    {
        ProfileManager = profileManager;
        _settingsService = settingsService;
        _signer = signer;
        _platform = platform;
        ConfirmCommand = new AsyncRelayCommand(OnConfirm);
    }

    public IProfileManager ProfileManager { get; }

    public IAsyncRelayCommand ConfirmCommand { get; }

    /// <summary>
    /// Both checks are false when the platform or its biometric manager is missing, and the page
    /// then falls back to the Android fingerprint texts.
    /// </summary>
    private bool IsIos => _platform?.Type == PlatformType.Ios;

    private bool HasFaceId => _platform?.BiometricManager?.HasFaceId == true;

    public string PageTitle => IsIos ? AppResources.profile_biometrics_page_title_ios : AppResources.profile_biometrics_page_title_android;

    public string Description => AppResources.profile_biometrics_description;

    /// <summary>
    /// Four texts come from two checks. With face recognition, an iOS device gets face_id and an
    /// Android one gets face_recognition; without it, iOS gets touch_id and Android gets
    /// finger_recognition. The same text is handed to the signer.
    /// </summary>
    public string ToggleDescription => HasFaceId
        ? IsIos ? AppResources.profile_biometrics_face_id : AppResources.profile_biometrics_face_recognition
        : IsIos ? AppResources.profile_biometrics_touch_id : AppResources.profile_biometrics_finger_recognition;

    [ObservableProperty]
    public partial bool BiometricsPermitted { get; set; }

    [ObservableProperty]
    public partial bool BiometricsActive { get; set; }

    [ObservableProperty]
    public partial MessageModel Message { get; set; }

    protected override async Task OnAppearingAsync()
    {
        var biometrics = _platform?.BiometricManager;
        // Permitted only when a sensor exists and the user has enrolled on the device; a missing
        // manager counts as not permitted.
        BiometricsPermitted = biometrics is { HasBiometricSensor: true, IsUserEnrolled: true };
        // The message is set before the profile call, so it shows even when that call fails.
        Message = BiometricsPermitted
            ? new MessageModel { Type = MessageWidgetType.INFO, DisplayType = MessageDisplayType.INLINE_TEXT, Text = AppResources.profile_biometrics_info }
            : new MessageModel { Type = MessageWidgetType.WARNING, DisplayType = MessageDisplayType.INLINE_TEXT, Title = AppResources.profile_biometrics_not_available_title, Text = AppResources.profile_biometrics_not_available_message };

        try
        {
            await ProfileManager.InitProfile(true);
            // The toggle starts from the server's flag; OnConfirm later compares the toggle with
            // this flag to decide what changed.
            BiometricsActive = ProfileManager.Profile?.IsBiometricAuthEnabled == true;
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    }

    /// <summary>
    /// Nothing changed: the page closes. On: the signing starts. Off: switched off, then the page closes.
    /// </summary>
    private Task OnConfirm() => ExecuteBlockingAsync(async () =>
    {
        try
        {
            var enabled = ProfileManager.Profile?.IsBiometricAuthEnabled == true;
            if (BiometricsActive == enabled)
            {
                await Shell.Current.GoToAsync("..");
            }
            else if (BiometricsActive)
            {
                // The signer gets the prompt text before signing starts; on this branch the page
                // neither closes nor reloads the profile.
                _signer.Prepare(ToggleDescription);
                await _signer.StartSigning();
            }
            else
            {
                // Switching off needs no signature. On a refusal the page stays open; otherwise
                // the profile is loaded again so its flag matches before the page closes.
                var result = await _settingsService.DisableBiometricAuthentication();
                if (result.HasError)
                {
                    await result.ShowControllerResultMessage();
                    return;
                }

                await ProfileManager.InitProfile(true);
                await Shell.Current.GoToAsync("..");
            }
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    });
}

/// <summary>
/// Instant payments, where the subscription may manage them: switching them on is signed, switching
/// them off is one call; the more-info button opens the bank's page about them.
/// </summary>
public partial class ProfileInstantPaymentViewModel : BaseViewModel
{
    private readonly ISettingsService _settingsService;
    private readonly IInstantPaymentSigner _signer;

    public ProfileInstantPaymentViewModel(IProfileManager profileManager, ISettingsService settingsService, IInstantPaymentSigner signer)
    {
        ProfileManager = profileManager;
        _settingsService = settingsService;
        _signer = signer;
        ConfirmCommand = new AsyncRelayCommand(OnConfirm);
        MoreInfoCommand = new AsyncRelayCommand(async () =>
        {
            // With no profile or no address the button does nothing.
            if (!string.IsNullOrEmpty(ProfileManager.Profile?.UrlInstantPaymentInfo))
            {
                await Browser.Default.OpenAsync(ProfileManager.Profile.UrlInstantPaymentInfo);
            }
        });
    }

    public IProfileManager ProfileManager { get; }

    public IAsyncRelayCommand ConfirmCommand { get; }

    public IAsyncRelayCommand MoreInfoCommand { get; }

    [ObservableProperty]
    public partial bool InstantPaymentsActive { get; set; }

    [ObservableProperty]
    public partial MessageModel InfoMessage { get; set; }

    [ObservableProperty]
    public partial MessageModel UnavailableMessage { get; set; }

    protected override async Task OnAppearingAsync()
    {
        // Set before the try so the info message shows even when loading the profile fails.
        InfoMessage = new MessageModel { Type = MessageWidgetType.INFO, DisplayType = MessageDisplayType.INLINE_TEXT, Text = AppResources.profile_instant_payment_info };
        try
        {
            await ProfileManager.InitProfile(true);
            var profile = ProfileManager.Profile;
            InstantPaymentsActive = profile?.IsInstantPaymentEnabled == true;
            // Null hides the warning when the user may manage instant payments. Otherwise the
            // profile's own message is preferred, and the local warning is used when it has none
            // or no profile is loaded.
            UnavailableMessage = profile?.CanUserManageInstantPayment == true
                ? null
                : profile?.Message ?? new MessageModel { Type = MessageWidgetType.WARNING, DisplayType = MessageDisplayType.INLINE_TEXT, Text = AppResources.profile_instant_payment_error };
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    }

    private Task OnConfirm() => ExecuteBlockingAsync(async () =>
    {
        try
        {
            var enabled = ProfileManager.Profile?.IsInstantPaymentEnabled == true;
            if (InstantPaymentsActive == enabled)
            {
                await Shell.Current.GoToAsync("..");
            }
            else if (InstantPaymentsActive)
            {
                // Unlike the biometrics signer this one gets no preparation, and this branch does
                // not close the page.
                await _signer.StartSigning();
            }
            else
            {
                // Switching off is a single unsigned call. On a refusal the page stays open;
                // otherwise the profile is loaded again before closing.
                var result = await _settingsService.DisableInstantPayment();
                if (result.HasError)
                {
                    await result.ShowControllerResultMessage();
                    return;
                }

                await ProfileManager.InitProfile(true);
                await Shell.Current.GoToAsync("..");
            }
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    });
}

/// <summary>
/// Blocking this installation (a lost or stolen phone): the server forgets it, the device drops its
/// installation file, and the user is logged out.
/// </summary>
public partial class ProfileBlockInstallationViewModel : BaseViewModel
{
    private readonly IUserService _userService;
    private readonly ILogoutProcessor _logoutProcessor;

    public ProfileBlockInstallationViewModel(IUserService userService, ILogoutProcessor logoutProcessor)
    {
        _userService = userService;
        _logoutProcessor = logoutProcessor;
        // The command is disabled while IsWorking is true, which stops a second tap from starting
        // another block while one runs.
        ConfirmBlockInstallationCommand = new AsyncRelayCommand(OnConfirm, () => !IsWorking);
    }

    public IAsyncRelayCommand ConfirmBlockInstallationCommand { get; }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ConfirmBlockInstallationCommand))]
    public partial bool IsWorking { get; set; }

    private async Task OnConfirm()
    {
        IsWorking = true;
        try
        {
            // The server removal runs first, and if it throws, the local block and the logout do
            // not run.
            await _userService.RemoveInstallation();
            _userService.BlockInstallation();
            await _logoutProcessor.Logout();
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
        finally
        {
            // Reset in finally so the button can be tapped again after both success and failure.
            IsWorking = false;
        }
    }
}
