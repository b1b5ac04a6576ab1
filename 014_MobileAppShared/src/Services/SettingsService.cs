/*
 * Serves the profile and settings screens through the settings controller. Some reads return the
 * controller's response as is, while others give an empty list on failure. Changes are wrapped
 * with CreateControllerResult. Enabling biometric log-in and enabling instant payments are
 * two-step sign flows. Their result codes, and the code of disabling instant payment, go through
 * MapResultCode to become an AuthenticationVerifyAction. Enabling or disabling biometric log-in
 * also stores or removes the PIN through the platform's biometric manager, but only after the
 * server reports success and only when the current user has an installation file name.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Settings.Enums;
using ZalriFen.Frontend.Shared.Modules.Settings.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Settings.Models;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.About;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Biometric;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Communication;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Customer;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.InstantPayment;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Profile;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Security;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.About;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Biometric;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Communication;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Customer;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.InstantPayment;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Profile;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Security;

namespace MobileApp.Shared.Services;

/// <summary>
/// The profile and settings: app information, profile and picture, contact data, daily limits,
/// biometric log-in, instant payments, blocking online transactions and communication preferences.
/// </summary>
public class SettingsService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    ISettingsController settingsController) : BaseService(platform, logHandler, installationProcessor, securityApi), ISettingsService
{
    public async Task<IEnumerable<byte[]>> GetAvatars()
    {
        var response = await settingsController.GetAvatars(new GetAvatarsRequest());
        // A null response, a code other than Success or a null list all give an empty sequence.
        return response?.ResultCode == GeneralResultCode.Success ? response.Images ?? [] : [];
    }

    public Task<GetAboutInfoResponse> GetAboutInfo()
    {
        // Returned without a ControllerResult wrapper, so callers must check the response's result
        // code themselves; the same holds for GetProfile, GetCustomerInfo and GetDailyLimits.
        return settingsController.GetAboutInfo(new GetAboutInfoRequest());
    }

    public Task<GetProfileResponse> GetProfile()
    {
        return settingsController.GetProfile(new GetProfileRequest());
    }

    /// <summary>
    /// Sets the picture, or removes it when there is none.
    /// </summary>
    public async Task<ControllerResult<IResponseBase>> UpdateProfilePicture(byte[] picture)
    {
        if (picture == null || picture.Length == 0)
        {
            var deleted = await settingsController.DeleteProfilePicture(new DeleteProfilePictureRequest());
            // Both branches are typed as IResponseBase, so one return type covers the delete and
            // the update response.
            return CreateControllerResult<IResponseBase>(deleted, deleted?.Message, deleted?.ResultCode);
        }

        var updated = await settingsController.UpdateProfilePicture(new UpdateProfilePictureRequest { NewProfilePicture = picture });
        return CreateControllerResult<IResponseBase>(updated, updated?.Message, updated?.ResultCode);
    }

    public async Task<ControllerResult<UpdateCustomerInfoResponse>> UpdateCustomerInfo(ProfileAttribute profileAttribute, string value)
    {
        var response = await settingsController.UpdateCustomerInfo(new UpdateCustomerInfoRequest { Attribute = profileAttribute, Value = value });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public Task<GetCustomerInfoResponse> GetCustomerInfo()
    {
        return settingsController.GetCustomerInfo(new GetCustomerInfoRequest());
    }

    public Task<GetDailyLimitsResponse> GetDailyLimits()
    {
        return settingsController.GetDailyLimits(new GetDailyLimitsRequest());
    }

    public async Task<ControllerResult<DisableBiometricAuthenticationResponse>> DisableBiometricAuthentication()
    {
        var response = await settingsController.DisableBiometricAuthentication(new DisableBiometricAuthenticationRequest());
        var result = CreateControllerResult(response, response?.Message, response?.ResultCode);

        // Without biometric log-in the device keeps no PIN.
        var installationFileName = GetCurrentUser()?.InstallationFileName;
        // The stored PIN is removed only after the server confirms. A failed call leaves it in
        // place, and so does a missing current user or installation file name.
        if (!result.HasError && installationFileName != null)
        {
            Platform?.BiometricManager?.RemovePincode(installationFileName);
        }

        return result;
    }

    public async Task<ControllerResult<EnableBiometricAuthenticationSignStartResponse>> EnableBiometricAuthenticationSignStart(string installationFileName, byte[] installationFileByteArray)
    {
        var response = await settingsController.EnableBiometricAuthenticationSignStart(new EnableBiometricAuthenticationSignStartRequest
        {
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileByteArray),
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable()
        });

        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        // The result code is cast to int and mapped, so callers get an AuthenticationVerifyAction
        // in place of the raw code.
        return CreateControllerResult(response, response?.Message, MapResultCode((int?)response?.ResultCode));
    }

    /// <summary>
    /// Signed with the PIN, which the device then keeps for biometric log-in.
    /// </summary>
    public async Task<ControllerResult<EnableBiometricAuthenticationSignFinishResponse>> EnableBiometricAuthenticationSignFinish(EnableBiometricAuthenticationSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod)
    {
        var response = await settingsController.EnableBiometricAuthenticationSignFinish(new EnableBiometricAuthenticationSignFinishRequest
        {
            Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        var result = CreateControllerResult(response, response?.Message, MapResultCode((int?)response?.ResultCode));
        // The PIN is stored under the current user's installation file name, not under one passed
        // to this method.
        var installationFileName = GetCurrentUser()?.InstallationFileName;
        if (!result.HasError && installationFileName != null)
        {
            // Stored only after the server accepted the signature, so a wrong PIN is never kept.
            Platform?.BiometricManager?.StorePincode(pin, installationFileName);
        }

        return result;
    }

    public async Task<ControllerResult<DisableInstantPaymentResponse>> DisableInstantPayment()
    {
        var response = await settingsController.DisableInstantPayment(new DisableInstantPaymentRequest());
        // Disabling uses the same mapping, so any code other than Success or
        // NoSuccessAllowNewAttempt becomes LogoutAndBlock.
        return CreateControllerResult(response, response?.Message, MapResultCode((int?)response?.ResultCode));
    }

    public async Task<ControllerResult<EnableInstantPaymentSignStartResponse>> EnableInstantPaymentSignStart(string installationFileName, byte[] installationFileByteArray)
    {
        var response = await settingsController.EnableInstantPaymentSignStart(new EnableInstantPaymentSignStartRequest
        {
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileByteArray),
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable()
        });

        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        // The code is mapped the same way as in the biometric flow; see MapResultCode.
        return CreateControllerResult(response, response?.Message, MapResultCode((int?)response?.ResultCode));
    }

    public async Task<ControllerResult<EnableInstantPaymentSignFinishResponse>> EnableInstantPaymentSignFinish(EnableInstantPaymentSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod)
    {
        var response = await settingsController.EnableInstantPaymentSignFinish(new EnableInstantPaymentSignFinishRequest
        {
            Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        // Signs the challenge of the given start response, so that response must come from
        // EnableInstantPaymentSignStart.
        return CreateControllerResult(response, response?.Message, MapResultCode((int?)response?.ResultCode));
    }

    public async Task<ControllerResult<BlockOnlineTransactionsResponse>> BlockOnlineTransactions()
    {
        var response = await settingsController.BlockOnlineTransactions(new BlockOnlineTransactionsRequest());
        // A single call with an empty request and no PIN or signature.
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<List<QuestionModel>> GetCommunicationPreferences()
    {
        var response = await settingsController.GetCommunicationPreferences(new GetCommunicationPreferencesRequest());
        // A null response, a code other than Success or a null list all give an empty list.
        return response?.ResultCode == GeneralResultCode.Success ? response.Questions ?? [] : [];
    }

    public async Task<ControllerResult<UpdateCommunicationPreferencesResponse>> SetCommunicationPreferences(List<AnswerModel> answers)
    {
        var response = await settingsController.UpdateCommunicationPreferences(new UpdateCommunicationPreferencesRequest { Answers = answers });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    /// <summary>
    /// UpdateBiometricAuthenticationResult and UpdateInstantPaymentResult share their values:
    /// Success, NoSuccessAllowNewAttempt (a wrong PIN) and NoSuccessBlockInstallation.
    /// </summary>
    private static AuthenticationVerifyAction? MapResultCode(int? resultCode)
    {
        // Compares by integer value. A code equal to
        // (int)UpdateInstantPaymentResult.NoSuccessAllowNewAttempt gives Retry, and a null code
        // gives null. Every unmatched value, including codes unknown to this switch, gives
        // LogoutAndBlock.
        return resultCode switch
        {
            null => null,
            (int)UpdateInstantPaymentResult.Success => AuthenticationVerifyAction.Success,
            (int)UpdateInstantPaymentResult.NoSuccessAllowNewAttempt => AuthenticationVerifyAction.Retry,
            _ => AuthenticationVerifyAction.LogoutAndBlock
        };
    }
}
