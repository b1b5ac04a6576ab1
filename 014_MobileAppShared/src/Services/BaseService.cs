using MobileApp.Shared.Configuration;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Error;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using DrameLix.Util;
using NorroTor;
using NorroTor.Extensions;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;
using LoginUser = ZalriFen.Frontend.Shared.Modules.LoginPKI.Models.LoginUser;

namespace MobileApp.Shared.Services;

/// <summary>
/// What every service shares: the device, the installation file and signing, and turning a server
/// response into the ControllerResult its callers read.
/// </summary>
public abstract class BaseService
{
    protected BaseService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi)
    {
        Platform = platform;
        LogHandler = logHandler;
        InstallationProcessor = installationProcessor;
        SecurityApi = securityApi;
    }

    protected IPlatform Platform { get; }

    protected ILogHandler LogHandler { get; }

    protected IInstallationProcessor InstallationProcessor { get; }

    protected ISecurityApi SecurityApi { get; }

    /// <summary>
    /// The user logged in on this device, or null before log-in.
    /// </summary>
    public static LoginUser GetCurrentUser()
    {
        return PreferencesUtils.GetObject<LoginUser>(AppConstants.MEM_KEY_CURRENT_USER);
    }

    /// <summary>
    /// Success gives a result without error carrying the server's message, if any; Error, or no
    /// response at all, gives an error result with the server's message or the general error text.
    /// </summary>
    protected static ControllerResult<T> CreateControllerResult<T>(T response, MessageModel message, GeneralResultCode? resultCode)
    {
        return Fill(new ControllerResult<T> { Response = response }, message, response == null || resultCode != GeneralResultCode.Success);
    }

    /// <summary>
    /// For responses without a result code: an error when there is no response or the server's
    /// message is an error message.
    /// </summary>
    protected static ControllerResult<T> CreateControllerResult<T>(T response, MessageModel message)
    {
        return Fill(new ControllerResult<T> { Response = response }, message, response == null || message?.Type == MessageWidgetType.ERROR);
    }

    /// <summary>
    /// For signing steps: Success as above; Retry (wrong PIN) throws AuthenticationFailedException,
    /// LogoutAndBlock throws BlockInstallationException; Cancelled, or no response, is an error.
    /// </summary>
    protected static ControllerResult<T> CreateControllerResult<T>(T response, MessageModel message, AuthenticationVerifyAction? resultCode)
    {
        if (response != null && resultCode == AuthenticationVerifyAction.Retry)
        {
            throw new AuthenticationFailedException(message?.Text);
        }

        if (response != null && resultCode == AuthenticationVerifyAction.LogoutAndBlock)
        {
            throw new BlockInstallationException(message?.Text);
        }

        return Fill(new ControllerResult<T> { Response = response }, message, response == null || resultCode != AuthenticationVerifyAction.Success);
    }

    /// <summary>
    /// Copies a result into one of the result classes derived from ControllerResult.
    /// </summary>
    protected static T Copy<T, TResponse>(ControllerResult<TResponse> source, T target) where T : ControllerResult<TResponse>
    {
        target.Response = source.Response;
        target.HasError = source.HasError;
        target.Title = source.Title;
        target.Message = source.Message;
        target.WidgetType = source.WidgetType;
        target.DisplayType = source.DisplayType;
        return target;
    }

    private static ControllerResult<T> Fill<T>(ControllerResult<T> result, MessageModel message, bool hasError)
    {
        result.HasError = hasError;

        if (message != null)
        {
            result.WidgetType = message.Type;
            result.DisplayType = message.DisplayType;
            result.Title = message.Title;
            result.Message = message.Text;
        }
        else if (hasError)
        {
            result.WidgetType = MessageWidgetType.ERROR;
            result.DisplayType = MessageDisplayType.POPUP;
            result.Title = AppResources.general_oops;
            result.Message = AppResources.general_technical_difficulties;
        }

        return result;
    }

    /// <summary>
    /// Stores the installation file the server sent in place of the current one (when it sent one).
    /// </summary>
    protected void ReplaceInstallationFile(InstallationFileResult installationFileResult, string installationFileName)
    {
        if (installationFileResult?.InstallationFileUpdate == null)
        {
            return;
        }

        InstallationProcessor.ReplaceOldInstallationFileWithNew(Platform.FileManager, SecurityApi, Platform, LogHandler,
            Platform.BiometricManager, installationFileName, installationFileResult);
    }

    /// <summary>
    /// The request's pair of installation file name and contents.
    /// </summary>
    protected static Tuple<string, byte[]> GetInstallationFileInfo(string installationFileName, byte[] installationFileByteArray)
    {
        return new Tuple<string, byte[]>(installationFileName, installationFileByteArray);
    }

    /// <summary>
    /// Signs the challenge of a sign start with the private key the start response carried (or, when
    /// it carried none, the logged-in user's), opened with the PIN. Signing is skipped (null) for
    /// SkipSigning.
    /// </summary>
    protected string GetSignature(string pin, string challenge, InstallationFileResult installationFileResult, AuthenticationMethod authenticationMethod = AuthenticationMethod.Pin)
    {
        if (authenticationMethod == AuthenticationMethod.SkipSigning)
        {
            return null;
        }

        var currentUser = GetCurrentUser();
        var encryptedPrivateKey = installationFileResult?.User?.EncryptedPrivateKey ?? currentUser?.EncryptedPrivateKey;

        return InstallationProcessor.GetSignature(SecurityApi, LogHandler, pin, challenge, encryptedPrivateKey, currentUser?.IsOudePubliekeSleutel ?? false);
    }

    /// <summary>
    /// The signing method that goes with the parameters of a strong-customer-authentication start.
    /// </summary>
    protected static AuthenticationMethod GetAuthenticationMethod(ZalriFen.Frontend.Shared.Communication.Request.SignParameters.SignStartRequestParametersBase parameters)
    {
        return parameters switch
        {
            ZalriFen.Frontend.Shared.Communication.Request.SignParameters.UcrSignStartRequestParameters => AuthenticationMethod.UcrM2,
            ZalriFen.Frontend.Shared.Communication.Request.SignParameters.ItsmeSignStartRequestParameters => AuthenticationMethod.Itsme,
            ZalriFen.Frontend.Shared.Communication.Request.SignParameters.SkipSigningSignStartRequestParameters => AuthenticationMethod.SkipSigning,
            _ => AuthenticationMethod.Pin
        };
    }

    /// <summary>
    /// True when this device can sign with biometrics for the logged-in user (sensor, enrolment and
    /// a stored PIN).
    /// </summary>
    protected bool IsBiometricAuthenticationAvailable()
    {
        var biometricManager = Platform?.BiometricManager;
        var installationFileName = GetCurrentUser()?.InstallationFileName;

        return biometricManager != null && biometricManager.HasBiometricSensor && biometricManager.IsUserEnrolled
               && installationFileName != null && biometricManager.HasPincode(installationFileName);
    }

    /// <summary>
    /// The challenge the client calculates over what it shows the user: Base64 of the SHA-512 of the
    /// parts joined by '|'.
    /// </summary>
    public static string CalculateChallenge(ISecurityApi securityApi, params object[] parts)
    {
        var joined = string.Join("|", parts.Select(part => part switch
        {
            null => string.Empty,
            decimal amount => amount.ToString(System.Globalization.CultureInfo.InvariantCulture),
            DateTime date => date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture),
            _ => part.ToString()
        }));

        return Convert.ToBase64String(securityApi.For(joined).Sha512().AsByteArray());
    }
}
