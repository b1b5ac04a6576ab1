/*
 * Drives log-in through the login and session controllers and records what it learns in
 * preferences. InitializeLogin fetches the log-in configuration, decrypts the installation files
 * on the device, lets the server map them to users, and replaces files the server renewed. The
 * caller then signs in one user with AttemptLoginDefault or AttemptLoginXs2a. A successful attempt
 * stores the current user and keeps the offered accounts in _subscriptions, which
 * SelectSubscription later reads to set the professional flag. AfterLoginDefault or AfterLoginXs2a
 * then stores the session's feature flags and starts the inactivity checker.
 */
using MobileApp.Shared.Configuration;
using MobileApp.Shared.Models.Login;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using DrameLix.Util;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Enums;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Interfaces;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Requests;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Responses;
using ZalriFen.Frontend.Shared.Modules.Session.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Session.Requests;
using ZalriFen.Frontend.Shared.Modules.Session.Responses;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Models;

namespace MobileApp.Shared.Services;

/// <summary>
/// Logging in with an installation file of this device: the server tells which users the files
/// belong to, the user signs the log-in challenge with the PIN (or biometrics), picks a subscription
/// when there are several, and after log-in the session's settings and feature flags are kept.
/// </summary>
public class LoginService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    ISessionController sessionController, ILoginPkiController loginPkiController)
    : BaseService(platform, logHandler, installationProcessor, securityApi), ILoginService
{
    /// <summary>
    /// Accounts offered by the last successful log-in attempt. The list is empty until then,
    /// replaced on every successful attempt, and left as it is when an attempt fails.
    /// </summary>
    private List<UserAccountSelectionModel> _subscriptions = [];

    public async Task<bool> CheckSessionAlive()
    {
        var response = await sessionController.CheckSessionAlive(new CheckSessionAliveRequest());
        // A null response or any code other than Success counts as not alive, so a missing
        // response gives false instead of throwing. IsSessionAlive is only read once the code is
        // Success.
        return response?.ResultCode == GeneralResultCode.Success && response.IsSessionAlive;
    }

    public Task<CheckSupportedResponse> CheckSupported()
    {
        // Sends the device and app info from the update manager and returns the controller's
        // response unchanged, without wrapping it in a result.
        return sessionController.CheckSupported(new CheckSupportedRequest
        {
            DeviceInfo = Platform.UpdateManager.GetDeviceInfo(),
            AppInfo = Platform.UpdateManager.GetAppInfo()
        });
    }

    /// <summary>
    /// The log-in configuration and the users of this device's installation files (files the server
    /// renewed are stored first).
    /// </summary>
    public async Task<InitializeLoginResult> InitializeLogin()
    {
        // The request always reports that registration is supported and lists no start-up messages
        // as already used.
        var config = await loginPkiController.GetLoginConfig(new LoginConfigRequest
        {
            AppVersion = Platform.UpdateManager.GetAppInfo()?.VersionName,
            PlatformType = Platform.Type,
            IsItsmeRegistrationSupported = true,
            UsedStartUpMessageIds = []
        });

        // The config is copied into a fresh InitializeLoginResult. On error it is returned before
        // any preference is written or any installation file is read.
        var result = Copy(CreateControllerResult(config, null, config?.ResultCode), new InitializeLoginResult());
        if (result.HasError)
        {
            return result;
        }

        // These three settings are stored before the files are handled, so they are kept even when
        // no installation file exists or file processing fails later. A missing QR support link is
        // stored as an empty string.
        PreferencesUtils.Set(AppConstants.MEM_KEY_IS_PAYMENT_INITIATE_ENABLED, config.IsMobilePaymentInitiateEnabled);
        PreferencesUtils.Set(AppConstants.MEM_KEY_IS_PAYMENT_RETRIEVE_ENABLED, config.IsMobilePaymentRetrieveEnabled);
        PreferencesUtils.Set(AppConstants.MEM_KEY_QR_SUPPORT_URI, config.QrCodesSupportUri ?? string.Empty);

        // Maps each file name to its decrypted contents. Files whose decryption returns null are
        // left out, so one unreadable file does not stop the others.
        var files = new Dictionary<string, byte[]>();
        foreach (var fileName in InstallationProcessor.GetInstallationFileNames(Platform.FileManager))
        {
            var contents = InstallationProcessor.DecryptInstallationFile(fileName, SecurityApi, Platform, LogHandler);
            if (contents != null)
            {
                files[fileName] = contents;
            }
        }

        // With no readable file there is nothing to send to the server, so new registration is
        // offered and LoginUsers stays empty.
        if (files.Count == 0)
        {
            result.EnableNewRegistration = true;
            return result;
        }

        var processed = await loginPkiController.ProcessInstallationFile(new ProcessInstallationFileRequest { InstallationFiles = files });
        // A null response also counts as failure. The returned result then carries an Error code
        // and no user is added.
        if (processed?.ResultCode != GeneralResultCode.Success)
        {
            return Copy(CreateControllerResult(config, null, GeneralResultCode.Error), result);
        }

        result.EnableNewRegistration = processed.EnableNewRegistration;
        // A missing file map from the server is treated as empty.
        foreach (var (fileName, fileResult) in processed.InstallationFiles ?? [])
        {
            var currentName = fileName;
            // When the old file is swapped for the server's renewed one, the user is linked to the
            // renewed file's name. If the update gives no name, the old name is kept, so later
            // log-ins read whichever file is now stored.
            if (InstallationProcessor.ReplaceOldInstallationFileWithNewBeforeLogin(Platform.FileManager, SecurityApi, Platform, LogHandler, Platform.BiometricManager, fileName, fileResult))
            {
                currentName = fileResult.InstallationFileUpdate.FileName ?? fileName;
            }

            // Files for which the server returns no LoginUser produce no entry, so LoginUsers can
            // be shorter than the file list.
            if (fileResult.User is LoginUser user)
            {
                user.InstallationFileName = currentName;
                result.LoginUsers.Add(user);
            }
        }

        return result;
    }

    /// <summary>
    /// Signs the user's log-in challenge. A wrong PIN throws AuthenticationFailedException, a blocked
    /// installation BlockInstallationException; on success the user is the current user.
    /// </summary>
    public async Task<AttemptLoginResultGalvelio> AttemptLoginDefault(LoginUser loginUser, string pin, AuthenticationMethod authenticationMethod)
    {
        // The signature is computed on the device before any request is sent. It uses the PIN
        // together with the challenge and encrypted private key that the LoginUser carries.
        var signature = InstallationProcessor.GetSignature(SecurityApi, LogHandler, pin, loginUser.Challenge, loginUser.EncryptedPrivateKey, loginUser.IsOudePubliekeSleutel);

        // The startup mode is read from preferences on every call, whereas AttemptLoginXs2a always
        // sends Xs2a.
        var response = await loginPkiController.AttemptLoginPki(new AttemptLoginPkiRequest
        {
            UserId = loginUser.Id,
            Signature = signature,
            AuthenticationMethod = authenticationMethod,
            StartupModus = GetStartupModus()
        });

        return Attempted(loginUser, response);
    }

    /// <summary>
    /// The log-in of a third party's (PSD2) request: the consent is signed later, so no signature now.
    /// </summary>
    public async Task<AttemptLoginResultGalvelio> AttemptLoginXs2a(LoginUser loginUser)
    {
        // Only the user id and the Xs2a mode are sent, with no signature and no authentication
        // method.
        var response = await loginPkiController.AttemptLoginPki(new AttemptLoginPkiRequest { UserId = loginUser.Id, StartupModus = StartupModus.Xs2a });
        return Attempted(loginUser, response);
    }

    public async Task<SelectSubscriptionResult> SelectSubscription(string subscriptionNumber)
    {
        var response = await loginPkiController.SelectAbonnement(new SelectAbonnementRequest { AbonnementNr = subscriptionNumber });
        // Only SelectAbonnementResult.Success counts as success; every other code, and a null
        // response, becomes Error.
        var result = Copy(CreateControllerResult(response, response?.Message, response?.ResultCode == SelectAbonnementResult.Success ? GeneralResultCode.Success : GeneralResultCode.Error), new SelectSubscriptionResult());

        if (!result.HasError)
        {
            // The account type is looked up in the accounts kept by the last successful attempt.
            // An unknown number gives null, so the professional flag is stored as false while the
            // number itself is still stored.
            var subscription = _subscriptions.FirstOrDefault(account => account.UserAccountNumber == subscriptionNumber);
            PreferencesUtils.Set(AppConstants.MEM_KEY_CURRENT_SUBSCRIPTION, subscriptionNumber);
            PreferencesUtils.Set("IsProfessionalSubscription", subscription?.UserAccountType == UserAccountType.Professional);
        }

        return result;
    }

    public async Task<AfterLoginDefaultResult> AfterLoginDefault()
    {
        // Both after-login calls announce SCA signing support and share the handling in
        // AfterLogin. They differ only in the controller method and the result type.
        var response = await loginPkiController.AfterLogin(new AfterLoginRequest { AppSupportsScaSigning = true });
        return Copy(AfterLogin(response), new AfterLoginDefaultResult());
    }

    public async Task<AfterLoginXs2aResult> AfterLoginXs2a()
    {
        var response = await loginPkiController.AfterLoginXS2A(new AfterLoginRequest { AppSupportsScaSigning = true });
        return Copy(AfterLogin(response), new AfterLoginXs2aResult());
    }

    private AttemptLoginResultGalvelio Attempted(LoginUser loginUser, AttemptLoginPkiResponse response)
    {
        // Success and SuccessSelectAbo both map to Success, NoSuccessAllowNewAttempt allows a
        // retry, and any other code logs out and blocks. A null response gives a null code.
        var resultCode = response?.ResultCode switch
        {
            null => (AuthenticationVerifyAction?)null,
            AttemptLoginResult.Success or AttemptLoginResult.SuccessSelectAbo => AuthenticationVerifyAction.Success,
            AttemptLoginResult.NoSuccessAllowNewAttempt => AuthenticationVerifyAction.Retry,
            _ => AuthenticationVerifyAction.LogoutAndBlock
        };

        // The current user and the logged-in flag are written only when the result has no error,
        // so a failed attempt leaves the earlier values in preferences.
        var result = Copy(CreateControllerResult(response, response?.Message, resultCode), new AttemptLoginResultGalvelio());
        if (!result.HasError)
        {
            // A missing account list becomes empty, which also drops the list from an earlier
            // attempt.
            _subscriptions = response.AvailableUserAccounts ?? [];
            PreferencesUtils.Set(AppConstants.MEM_KEY_CURRENT_USER, loginUser);
            PreferencesUtils.Set(AppConstants.SESSION_LOGGED_IN, true);

            // With one subscription only, its kind is known at once.
            if (!result.MustSelectSubscription && _subscriptions.Count == 1)
            {
                // Example: a single account of type Professional stores its number as the current
                // subscription and sets the professional flag to true. With two or more accounts,
                // or when selection is required, nothing is stored here and SelectSubscription
                // must be called.
                PreferencesUtils.Set(AppConstants.MEM_KEY_CURRENT_SUBSCRIPTION, _subscriptions[0].UserAccountNumber);
                PreferencesUtils.Set("IsProfessionalSubscription", _subscriptions[0].UserAccountType == UserAccountType.Professional);
            }
        }

        return result;
    }

    /// <summary>
    /// Keeps the session's feature flags and starts the inactivity timers with the server's times.
    /// </summary>
    private Models.Common.ControllerResult<AfterLoginResponse> AfterLogin(AfterLoginResponse response)
    {
        // A null response passes a null code. On error the flags and the activity checker are left
        // untouched.
        var result = CreateControllerResult(response, null, response?.ResultCode);
        if (result.HasError)
        {
            return result;
        }

        PreferencesUtils.Set("SESSION_IS_ONLINE_TRANSACTIONS_BLOCKED", response.IsOnlineTransactionsBlocked);
        // Each flag prefers the FeatureFlags block and falls back to the response's flat field
        // when the block is missing. Verification of payee and favorite payment card have no flat
        // field and default to false.
        PreferencesUtils.Set(AppConstants.FEATURE_FLAG_PAYMENT_FILES, response.FeatureFlags?.IsPaymentFilesEnabled ?? response.IsPaymentFilesEnabled);
        PreferencesUtils.Set(AppConstants.FEATURE_FLAG_BANKSWITCH, response.FeatureFlags?.IsBankSwitchEnabled ?? response.IsBankSwitchEnabled);
        PreferencesUtils.Set(AppConstants.FEATURE_FLAG_SCA_SIGNING, response.FeatureFlags?.IsScaItsmeEnabled ?? response.IsScaItsmeEnabled);
        PreferencesUtils.Set(AppConstants.FEATURE_FLAG_VERIFICATION_OF_PAYEE, response.FeatureFlags?.IsVopEnabled ?? false);
        PreferencesUtils.Set(AppConstants.FEATURE_FLAG_FAVORITE_PAYMENT_CARD, response.FeatureFlags?.IsFavoritePaymentCardSelectionEnabled ?? false);

        var parameters = response.UserActivityCheckerParameters;
        // The activity checker is optional on a platform. When present it is started even without
        // server parameters, in which case UpdateParameters is not called.
        var activityChecker = Platform?.UserActivityManager;
        if (activityChecker != null)
        {
            if (parameters != null)
            {
                activityChecker.UpdateParameters(parameters.AlertTimerStart, parameters.UserInactiveTimeSpan, parameters.KeepSessionAliveTimeSpan);
            }

            activityChecker.StartUserActivityChecker();
        }

        return result;
    }

    private static StartupModus GetStartupModus()
    {
        // The stored value may come back as the enum itself or as a long; for example, 2 becomes
        // (StartupModus)2. Anything else, including nothing stored, means Normal.
        return PreferencesUtils.GetObject(AppConstants.MEM_KEY_STARTUP_MODUS) switch
        {
            StartupModus modus => modus,
            long number => (StartupModus)number,
            _ => StartupModus.Normal
        };
    }
}
