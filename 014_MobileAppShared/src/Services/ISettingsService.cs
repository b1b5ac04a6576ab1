/*
 * Declares profile and settings operations: avatars, about info, profile and customer data, daily
 * limits, biometric and instant-payment toggles, blocking online transactions, and communication
 * preferences. Turning biometrics or instant payment off is a single call, while turning either on
 * needs two signed steps: the start call takes an installation file name and bytes, and the finish
 * call takes that start response with the PIN and authentication method. Read-only getters return
 * bare responses, while changes come back in a ControllerResult.
 */
using QuaroNo.Response;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Settings.Enums;
using ZalriFen.Frontend.Shared.Modules.Settings.Models;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.About;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Biometric;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Communication;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Customer;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.InstantPayment;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Profile;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Security;

namespace MobileApp.Shared.Services;

public interface ISettingsService
{
    Task<IEnumerable<byte[]>> GetAvatars();
    Task<GetAboutInfoResponse> GetAboutInfo();
    Task<GetProfileResponse> GetProfile();
    /// <summary>
    /// The result is wrapped as the generic IResponseBase rather than a dedicated response type, so
    /// callers can read only the base members without casting.
    /// </summary>
    Task<ControllerResult<IResponseBase>> UpdateProfilePicture(byte[] picture);
    /// <summary>
    /// Updates one attribute at a time; each value is passed as a string whatever the attribute.
    /// </summary>
    Task<ControllerResult<UpdateCustomerInfoResponse>> UpdateCustomerInfo(ProfileAttribute profileAttribute, string value);
    Task<GetCustomerInfoResponse> GetCustomerInfo();
    Task<GetDailyLimitsResponse> GetDailyLimits();
    Task<ControllerResult<DisableBiometricAuthenticationResponse>> DisableBiometricAuthentication();
    Task<ControllerResult<EnableBiometricAuthenticationSignStartResponse>> EnableBiometricAuthenticationSignStart(string installationFileName, byte[] installationFileByteArray);
    /// <summary>
    /// Needs the response of EnableBiometricAuthenticationSignStart, so the start call must have
    /// succeeded.
    /// </summary>
    Task<ControllerResult<EnableBiometricAuthenticationSignFinishResponse>> EnableBiometricAuthenticationSignFinish(EnableBiometricAuthenticationSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod);
    Task<ControllerResult<DisableInstantPaymentResponse>> DisableInstantPayment();
    Task<ControllerResult<EnableInstantPaymentSignStartResponse>> EnableInstantPaymentSignStart(string installationFileName, byte[] installationFileByteArray);
    /// <summary>
    /// Needs the response of EnableInstantPaymentSignStart, so the start call must have succeeded.
    /// </summary>
    Task<ControllerResult<EnableInstantPaymentSignFinishResponse>> EnableInstantPaymentSignFinish(EnableInstantPaymentSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod);
    Task<ControllerResult<BlockOnlineTransactionsResponse>> BlockOnlineTransactions();
    Task<List<QuestionModel>> GetCommunicationPreferences();
    /// <summary>
    /// Takes answers matching the questions that GetCommunicationPreferences returns.
    /// </summary>
    Task<ControllerResult<UpdateCommunicationPreferencesResponse>> SetCommunicationPreferences(List<AnswerModel> answers);
}
