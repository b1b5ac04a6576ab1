using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.PSD2;
using MobileApp.Shared.Models.Startup;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using DrameLix;
using DrameLix.App;
using DrameLix.UserActivity;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Responses;
using ZalriFen.Frontend.Shared.Modules.XS2A.Models;

namespace MobileApp.Shared.Managers;

/// <summary>
/// The warning before an automatic log-out: a countdown, after which the user is logged out unless
/// they stay.
/// </summary>
public partial class InactivityManager : ObservableObject, IInactivityManager
{
    private readonly IPlatform _platform;
    private readonly ILogoutProcessor _logoutProcessor;
    private CancellationTokenSource _countdown;

    public InactivityManager(IPlatform platform, ILogoutProcessor logoutProcessor)
    {
        _platform = platform;
        _logoutProcessor = logoutProcessor;
        CloseCommand = new AsyncRelayCommand(Close);
        LogOutCommand = new AsyncRelayCommand(LogOut);
    }

    [ObservableProperty]
    public partial string TimeRemainingText { get; set; }

    public IAsyncRelayCommand CloseCommand { get; }

    public IAsyncRelayCommand LogOutCommand { get; }

    /// <summary>
    /// Seconds the warning counts down from: the checker's alert time (60 without one).
    /// </summary>
    public int WarningSeconds => _platform?.UserActivityManager switch
    {
        AUserActivityChecker checker => checker.AlertTimerStart,
        UserActivityChecker checker => checker.AlertTimerStart,
        _ => 60,
    };

    public async Task ShowInactivityWarning()
    {
        _countdown?.Cancel();
        var countdown = _countdown = new CancellationTokenSource();

        _ = CountDown(WarningSeconds, countdown.Token);

        var stay = await DisplayUtils.ShowQuestion(AppResources.inactivity_are_you_there, AppResources.inactivity_warning_message,
            AppResources.inactivity_stay_logged_in, AppResources.inactivity_log_out);
        if (countdown.IsCancellationRequested)
        {
            return;
        }

        await (stay ? CloseCommand.ExecuteAsync(null) : LogOutCommand.ExecuteAsync(null));
    }

    /// <summary>
    /// Shows the seconds left each second and logs out when none are left.
    /// </summary>
    public async Task CountDown(int seconds, CancellationToken cancellationToken)
    {
        try
        {
            for (var left = seconds; left > 0; left--)
            {
                TimeRemainingText = left == 1 ? AppResources.inactivity_time_remaining_last_second : string.Format(AppResources.inactivity_time_remaining, left);
                await Task.Delay(TimeSpan.FromSeconds(1), cancellationToken);
            }

            await LogOut();
        }
        catch (TaskCanceledException)
        {
        }
    }

    private Task Close()
    {
        _countdown?.Cancel();
        _platform?.UserActivityManager?.UserTouchedScreen();
        return Task.CompletedTask;
    }

    private Task LogOut()
    {
        _countdown?.Cancel();
        return _logoutProcessor.Logout(true, AppResources.login_auto_logout_message);
    }

    public void Reset()
    {
        _countdown?.Cancel();
        TimeRemainingText = null;
    }
}

/// <summary>
/// Changing the PIN: sign with the current PIN, type the new one, repeat it; each step opens the
/// authentication page for the next.
/// </summary>
public partial class PasswordManager(IChangePasswordService changePasswordService, IUserService userService, IPasswordProcessor passwordProcessor)
    : ObservableObject, IPasswordManager
{
    private InfoInstallationFile _installationFile;
    private ChangePasswordStartResponse _startResponse;
    private ChangePasswordFinishResponse _finishResponse;
    private string _currentPin;
    private string _newPin;

    [ObservableProperty]
    public partial bool IsSigningForChange { get; set; }

    /// <summary>
    /// Sends the installation file; unless asked from the authentication page itself, opens it to
    /// sign with the current PIN.
    /// </summary>
    public async Task<ControllerResult<ChangePasswordStartResponse>> ChangePasswordSignStart(bool fromAuthenticationPage = false)
    {
        _installationFile = await userService.GetInfoInstallationFile();
        if (_installationFile.HasError)
        {
            await _installationFile.ShowControllerResultMessage();
            return new ControllerResult<ChangePasswordStartResponse> { HasError = true, Title = _installationFile.Title, Message = _installationFile.Message };
        }

        var result = await changePasswordService.ChangePasswordStart(_installationFile.InstallationFileName, _installationFile.InstallationFileByteArray);
        _startResponse = result.Response;
        IsSigningForChange = !result.HasError;

        if (!result.HasError && !fromAuthenticationPage)
        {
            await NavigationUtils.OpenAuthenticationPage(AppResources.profile_change_pin_sign_old, AuthenticationPageType.SignChangePin, AuthenticationModus.PinOnly);
        }

        return result;
    }

    /// <summary>
    /// Signs with the current PIN (a wrong one throws AuthenticationFailedException); then asks the
    /// new PIN.
    /// </summary>
    public async Task ChangePasswordSignFinish(string pin)
    {
        var result = await changePasswordService.ChangePasswordFinish(_startResponse, pin);
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
            return;
        }

        _finishResponse = result.Response;
        _currentPin = pin;
        await NavigationUtils.OpenAuthenticationPage(AppResources.profile_change_pin_sign_new, AuthenticationPageType.SetNewPin, AuthenticationModus.PinOnly);
    }

    public async Task<bool> ChangePasswordNewPin(string newPin)
    {
        var validation = passwordProcessor.ValidatePassword(newPin, _currentPin);
        if (!validation.IsValid)
        {
            await DisplayUtils.ShowInlineError(validation.ErrorMessage);
            return false;
        }

        _newPin = newPin;
        await NavigationUtils.OpenAuthenticationPage(AppResources.profile_change_pin_sign_repeat_new, AuthenticationPageType.RepeatNewPin, AuthenticationModus.PinOnly);
        return true;
    }

    /// <summary>
    /// The repeated PIN must match; then the private key is encrypted anew with the new PIN.
    /// </summary>
    public async Task<bool> ChangePasswordRepeatNewPin(string repeatedNewPin)
    {
        var validation = passwordProcessor.ValidatePasswordWithRepetition(_newPin, repeatedNewPin);
        if (!validation.IsValid)
        {
            await DisplayUtils.ShowInlineError(validation.ErrorMessage);
            return false;
        }

        var encryptedPrivateKey = _startResponse?.InstallationFileResult?.User?.EncryptedPrivateKey ?? BaseService.GetCurrentUser()?.EncryptedPrivateKey;
        var result = await changePasswordService.ChangePasswordConfirm(_installationFile.InstallationFileName, _installationFile.InstallationFileByteArray,
            encryptedPrivateKey, _finishResponse?.Challenge, _currentPin, _newPin, repeatedNewPin);

        await result.ShowControllerResultMessage();
        if (result.HasError)
        {
            return false;
        }

        Reset();
        return true;
    }

    public void Reset()
    {
        IsSigningForChange = false;
        _installationFile = null;
        _startResponse = null;
        _finishResponse = null;
        _currentPin = null;
        _newPin = null;
    }
}

/// <summary>
/// A Payconiq enrolment asked for through a link: the account picked and, once signed, the
/// authorization code handed back to Payconiq.
/// </summary>
public partial class PayconiqEnrollmentManager(IAppManager appManager) : ObservableObject, IPayconiqEnrollmentManager
{
    [ObservableProperty]
    public partial string AuthorizationCode { get; set; }

    [ObservableProperty]
    public partial PayconiqIntentDataModel IntentData { get; set; }

    [ObservableProperty]
    public partial BankAccountModel SelectedBankAccount { get; set; }

    [ObservableProperty]
    public partial MessageModel Message { get; set; }

    /// <summary>
    /// Sends the user back to Payconiq with the code (or, without one, the refusal) and its state.
    /// </summary>
    public async Task Finish()
    {
        var redirect = GetRedirectUri(IntentData, AuthorizationCode);
        IntentUtils.ClearIntentData();
        Reset();

        if (redirect != null)
        {
            await appManager.OpenDeepLink(redirect);
        }
    }

    /// <summary>
    /// The intent's redirect uri with "code" (or "error=access_denied") and "state" added.
    /// </summary>
    public static string GetRedirectUri(PayconiqIntentDataModel intentData, string authorizationCode)
    {
        if (string.IsNullOrEmpty(intentData?.RedirectUri))
        {
            return null;
        }

        var result = string.IsNullOrEmpty(authorizationCode) ? "error=access_denied" : "code=" + Uri.EscapeDataString(authorizationCode);
        var separator = intentData.RedirectUri.Contains('?') ? "&" : "?";
        return $"{intentData.RedirectUri}{separator}{result}&state={Uri.EscapeDataString(intentData.State ?? string.Empty)}";
    }

    public void Reset()
    {
        AuthorizationCode = null;
        IntentData = null;
        SelectedBankAccount = null;
        Message = null;
    }
}

/// <summary>
/// A third party's (PSD2) request: what it asks (accounts or payments), the payments the user keeps
/// ticked with their total, and sending the user back to it.
/// </summary>
public partial class PSD2Manager(IAppManager appManager) : ObservableObject, IPSD2Manager
{
    [ObservableProperty]
    public partial string Redirect { get; set; }

    [ObservableProperty]
    public partial string XS2AIdentifier { get; set; }

    [ObservableProperty]
    public partial List<XS2AAccountModel> Accounts { get; set; } = [];

    [ObservableProperty]
    public partial XS2APaymentModel Payment { get; set; }

    [ObservableProperty]
    public partial ObservableCollection<XS2APaymentSelectableListItem> Payments { get; set; } = [];

    [ObservableProperty]
    public partial IEnumerable<XS2APaymentModel> SelectedPayments { get; set; } = [];

    [ObservableProperty]
    public partial string TotalDescription { get; set; }

    partial void OnPaymentsChanged(ObservableCollection<XS2APaymentSelectableListItem> value)
    {
        foreach (var item in value ?? [])
        {
            item.PropertyChanged += (_, args) =>
            {
                if (args.PropertyName == nameof(SelectableListItem.IsSelected))
                {
                    UpdateSelection();
                }
            };
        }

        UpdateSelection();
    }

    /// <summary>
    /// The ticked payments and their total per currency.
    /// </summary>
    public void UpdateSelection()
    {
        SelectedPayments = (Payments ?? []).Where(item => item.IsSelected).Select(item => item.Item).ToList();
        TotalDescription = string.Join(" + ", DescriptionUtils.CurrencyTotals(SelectedPayments.Select(payment => new KeyValuePair<string, decimal>(payment.InstructedCurrency, payment.InstructedAmount))));
    }

    public async Task Finish(bool performRedirect)
    {
        var redirect = Redirect;
        IntentUtils.ClearIntentData();
        Reset();

        if (performRedirect && !string.IsNullOrEmpty(redirect))
        {
            await appManager.OpenDeepLink(redirect);
        }
    }

    public void Reset()
    {
        Redirect = null;
        XS2AIdentifier = null;
        Accounts = [];
        Payment = null;
        Payments = [];
    }
}
