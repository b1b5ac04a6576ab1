using CommunityToolkit.Mvvm.Input;
using DrameLix;
using DrameLix.Logging;
using Microsoft.Extensions.DependencyInjection;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Error;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using CustomKeyboard = MobileApp.Shared.ViewControls.Authentication.CustomKeyboard;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;

namespace MobileApp.Shared.ViewModels.Authentication;

/// <summary>
/// The PIN page every flow shares: the user
/// types the PIN on the app's own pad; once it has all its digits it goes, by the page's type, to
/// the log-in, the registration's security code, the change of PIN, the strong-customer-authentication
/// signing or the signer that opened the page. A wrong PIN is told and cleared for another try; a
/// blocked installation is removed from this device.
/// </summary>
public class AuthenticationViewModel : BaseViewModel
{
    /// <summary>
    /// The signer that opened the page, by the page's type (each signer opens it with its own type).
    /// </summary>
    public static readonly IReadOnlyDictionary<AuthenticationPageType, Type> Signers = new Dictionary<AuthenticationPageType, Type>
    {
        [AuthenticationPageType.Transfer] = typeof(ITransferSigner),
        [AuthenticationPageType.StoredTransfers] = typeof(IStoredTransferSigner),
        [AuthenticationPageType.RecurringTransfer] = typeof(IRecurringTransferSigner),
        [AuthenticationPageType.CancelScheduledTransaction] = typeof(IScheduledTransactionCancelSigner),
        [AuthenticationPageType.ModifyCardLimit] = typeof(ICardLimitSigner),
        [AuthenticationPageType.DirectDebit] = typeof(IDirectDebitSigner),
        [AuthenticationPageType.EnableBiometricAuthentication] = typeof(IProfileBiometricsSigner),
        [AuthenticationPageType.EnableInstantPayments] = typeof(IInstantPaymentSigner),
        [AuthenticationPageType.Document] = typeof(IDocumentSigner),
        [AuthenticationPageType.RequestNewAccount] = typeof(IAccountCreationSigner),
        [AuthenticationPageType.PaymentFile] = typeof(IPaymentFileSigner),
        [AuthenticationPageType.PayconiqEnrollment] = typeof(IPayconiqEnrollmentSigner),
        [AuthenticationPageType.PSD2Account] = typeof(IAisSigner),
        [AuthenticationPageType.PSD2Payment] = typeof(IPisSigner),
        [AuthenticationPageType.NewCard] = typeof(INewCardSigner),
        [AuthenticationPageType.NewCardPin] = typeof(INewCardPinSigner),
        [AuthenticationPageType.NewCreditCard] = typeof(INewCreditCardSigner),
        [AuthenticationPageType.NewCreditCardPin] = typeof(INewCreditCardPinSigner),
        [AuthenticationPageType.CardReplacement] = typeof(ICardReplacementSigner),
        [AuthenticationPageType.CreditCardReplacement] = typeof(ICreditCardReplacementSigner),
        [AuthenticationPageType.CreditCardInternationalUse] = typeof(ICreditCardInternationalUseSigner),
        [AuthenticationPageType.BankSwitch] = typeof(IBankSwitchSigner),
        [AuthenticationPageType.InvestmentFiscalCeiling] = typeof(IRaiseFiscalCeilingSigner)
    };

    private readonly IServiceProvider _services;
    private readonly IPasswordProcessor _passwordProcessor;
    private AuthenticationPageType _type;
    private string _pin = string.Empty;
    private string _info;
    private MessageModel _infoControlMessage;

    public AuthenticationViewModel(IServiceProvider services, IPasswordProcessor passwordProcessor)
    {
        _services = services;
        _passwordProcessor = passwordProcessor;
        HitKeyCommand = new AsyncRelayCommand<string>(OnHitKey, _ => !IsLoading);
        PinForgottenCommand = new AsyncRelayCommand(() => Shell.Current.GoToAsync("PinForgottenPage"));
    }

    /// <summary>
    /// The flow this page serves; a new type (the page opened anew) starts with an empty PIN.
    /// </summary>
    public AuthenticationPageType Type
    {
        get => _type;
        set
        {
            _type = value;
            OnPropertyChanged(nameof(IsLogin));
            ClearPin();
            MessageHandler.Hide();
        }
    }

    /// <summary>
    /// Set when a strong-customer-authentication signing opened the page.
    /// </summary>
    public ScaSignType? SignType { get; set; }

    public AuthenticationModus AuthenticationMode { get; set; }

    /// <summary>
    /// The user logging in (else the log-in manager's).
    /// </summary>
    public LoginUser User { get; set; }

    public string PinAccessibilityText { get; set; }

    public string Info
    {
        get => _info;
        set => SetProperty(ref _info, value);
    }

    public MessageModel InfoControlMessage
    {
        get => _infoControlMessage;
        set => SetProperty(ref _infoControlMessage, value);
    }

    public bool IsLogin => Type == AuthenticationPageType.Login;

    public int PinLength => _passwordProcessor.RequiredPasswordSize;

    public string Pin
    {
        get => _pin;
        private set
        {
            if (SetProperty(ref _pin, value))
            {
                OnPropertyChanged(nameof(PinMask));
            }
        }
    }

    /// <summary>
    /// One filled dot per digit typed, open dots for the rest.
    /// </summary>
    public string PinMask => new string('●', Pin.Length) + new string('○', Math.Max(0, PinLength - Pin.Length));

    public IAsyncRelayCommand<string> HitKeyCommand { get; }

    public IAsyncRelayCommand PinForgottenCommand { get; }

    /// <summary>
    /// Where biometrics are preferred and this device keeps the PIN of the installation, the
    /// device's biometric prompt opens; the PIN it gives back goes on as a typed one (the pad stays
    /// for a refusal or a cancel).
    /// </summary>
    protected override Task OnAppearingAsync()
    {
        var biometrics = Get<IPlatform>().BiometricManager;
        var installationFileName = (IsLogin ? User ?? Get<ILoginManager>().LoginUser as LoginUser : BaseService.GetCurrentUser())?.InstallationFileName;
        if (AuthenticationMode == AuthenticationModus.PreferBiometric && biometrics is { HasBiometricSensor: true, IsUserEnrolled: true, IsAuthenticating: false }
            && installationFileName != null && biometrics.HasPincode(installationFileName))
        {
            biometrics.StartAuthentication(AppResources.authentication_biometric_prompt, installationFileName, () => { },
                pin => MainThread.BeginInvokeOnMainThread(() => _ = ExecuteBlockingAsync(() => Submit(pin, AuthenticationMethod.Biometric))),
                (state, message) => LogHandler.Log(LogType.Info, $"Biometric authentication: {state} {message}"));
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Adds the digit (or erases the last); the last digit sends the PIN.
    /// </summary>
    private async Task OnHitKey(string key)
    {
        if (key == CustomKeyboard.Delete)
        {
            Pin = Pin.Length > 0 ? Pin[..^1] : Pin;
            return;
        }

        if (string.IsNullOrEmpty(key) || !key.All(char.IsAsciiDigit) || Pin.Length >= PinLength)
        {
            return;
        }

        Pin += key;
        if (Pin.Length == PinLength)
        {
            var pin = Pin;
            await ExecuteBlockingAsync(() => Submit(pin, AuthenticationMethod.Pin));
        }
    }

    private async Task Submit(string pin, AuthenticationMethod method)
    {
        MessageHandler.Hide();
        try
        {
            if (!await Complete(pin, method))
            {
                ClearPin();
            }
        }
        catch (AuthenticationFailedException exception)
        {
            ClearPin();
            MessageHandler.Show(null, string.IsNullOrEmpty(exception.Message) ? AppResources.authentication_wrong_pin : exception.Message, MessageWidgetType.ERROR);
        }
        catch (BlockInstallationException exception)
        {
            ClearPin();
            Get<IUserService>().BlockInstallation();
            MessageHandler.Show(AppResources.error_block_installation_title, exception.Message, MessageWidgetType.ERROR);
        }
        catch (Exception exception)
        {
            ClearPin();
            HandleException(exception);
        }
    }

    /// <summary>
    /// Hands the PIN to whoever opened the page; false when it was refused and must be typed again.
    /// </summary>
    private async Task<bool> Complete(string pin, AuthenticationMethod method)
    {
        switch (Type)
        {
            case AuthenticationPageType.Login:
                var loginManager = Get<ILoginManager>();
                var result = await Get<ILoginService>().AttemptLoginDefault(User ?? loginManager.LoginUser as LoginUser, pin, method);
                await loginManager.CompleteLoginDefault(result);
                return !result.HasError;
            case AuthenticationPageType.RegistrationSetSecurityCode:
                return await Get<IRegistrationManager>().FinishSettingSecurityCode(pin);
            case AuthenticationPageType.RegistrationRepeatSecurityCode:
                return await Get<IRegistrationManager>().FinishRepeatingSecurityCode(pin);
            case AuthenticationPageType.SignChangePin:
                await Get<IPasswordManager>().ChangePasswordSignFinish(pin);
                return true;
            case AuthenticationPageType.SetNewPin:
                return await Get<IPasswordManager>().ChangePasswordNewPin(pin);
            case AuthenticationPageType.RepeatNewPin:
                if (!await Get<IPasswordManager>().ChangePasswordRepeatNewPin(pin))
                {
                    return false;
                }

                // Back past the three PIN pages (current, new and repeated PIN).
                await Shell.Current.GoToAsync("../../..");
                return true;
        }

        if (SignType != null)
        {
            await Get<IScaSignProcessor>().FinishPkiSigning(SignType.Value, pin, method == AuthenticationMethod.Biometric);
            return true;
        }

        if (!Signers.TryGetValue(Type, out var signer))
        {
            throw new NotSupportedException($"No signing for {Type}");
        }

        await ((ISigner)_services.GetRequiredService(signer)).FinishSigning(pin, method);
        return true;
    }

    private void ClearPin()
    {
        Pin = string.Empty;
    }

    private T Get<T>() => _services.GetRequiredService<T>();
}

/// <summary>
/// What to do when the PIN is forgotten: it cannot be recovered, this device is registered again.
/// </summary>
public class PinForgottenViewModel : BaseViewModel
{
    public MessageModel InfoMessage { get; } = new()
    {
        Type = MessageWidgetType.INFO,
        DisplayType = MessageDisplayType.INLINE_TEXT,
        Title = AppResources.authentication_pin_forgotten_action,
        Text = AppResources.authentication_pin_forgotten_walkthrough
    };
}
