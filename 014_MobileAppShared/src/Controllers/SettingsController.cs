/*
 * Client-side implementation of ISettingsController that sends each settings call through the web
 * API client given to the base class. Every public method has the same one-line shape. It passes
 * its request, unchanged, to the inherited PostAsync, along with the request and response types
 * and a lambda that picks the same-named member of ISettingsController. The class keeps no fields
 * of its own, so calls are independent of one another. Any order between the validate, get-config,
 * start and finish steps of a flow is kept by the caller, not here.
 */
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.Settings.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.About;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Biometric;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Communication;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Customer;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Installation;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.InstantPayment;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Profile;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Security;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.About;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Biometric;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Communication;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Customer;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Installation;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.InstantPayment;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Profile;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Security;

namespace MobileApp.Shared.Controllers;

/// <summary>
/// Derives from ClientControllerBase over the same interface it implements, which is what lets each
/// method hand a member selector of ISettingsController to PostAsync.
/// </summary>
internal class SettingsController : ClientControllerBase<ISettingsController>, ISettingsController
{
    /// <summary>
    /// The only dependency is the web API client, which goes straight to the base constructor; this
    /// class stores nothing itself, so there is no per-call state to reset or share.
    /// </summary>
    public SettingsController(IWebApiClient webApiClient) : base(webApiClient) { }

    //
    // About
    //

    public Task<GetAboutInfoResponse> GetAboutInfo(GetAboutInfoRequest request)
        => PostAsync<GetAboutInfoRequest, GetAboutInfoResponse>(x => x.GetAboutInfo, request);

    /// <summary>
    /// Sits under the About heading although it reads limits. Like every method here, it returns
    /// PostAsync's task directly without await, so a synchronous throw inside PostAsync reaches the
    /// caller at the call itself rather than inside the task.
    /// </summary>
    public Task<GetDailyLimitsResponse> GetDailyLimits(GetDailyLimitsRequest request)
        => PostAsync<GetDailyLimitsRequest, GetDailyLimitsResponse>(x => x.GetDailyLimits, request);

    /// <summary>
    /// Same shape as GetDailyLimits, for instant payment limits; no values are read or checked
    /// here, and the response comes back exactly as PostAsync produces it.
    /// </summary>
    public Task<GetInstantPaymentLimitsResponse> GetInstantPaymentLimits(GetInstantPaymentLimitsRequest request)
        => PostAsync<GetInstantPaymentLimitsRequest, GetInstantPaymentLimitsResponse>(x => x.GetInstantPaymentLimits, request);

    //
    // Customer
    //

    public Task<GetCustomerInfoResponse> GetCustomerInfo(GetCustomerInfoRequest request)
        => PostAsync<GetCustomerInfoRequest, GetCustomerInfoResponse>(x => x.GetCustomerInfo, request);

    /// <summary>
    /// The update request is forwarded as given: this class does no null check or validation, so a
    /// null or incomplete request reaches PostAsync unchanged.
    /// </summary>
    public Task<UpdateCustomerInfoResponse> UpdateCustomerInfo(UpdateCustomerInfoRequest request)
        => PostAsync<UpdateCustomerInfoRequest, UpdateCustomerInfoResponse>(x => x.UpdateCustomerInfo, request);

    //
    // Profile
    //

    public Task<GetProfileResponse> GetProfile(GetProfileRequest request)
        => PostAsync<GetProfileRequest, GetProfileResponse>(x => x.GetProfile, request);

    /// <summary>
    /// Takes a request object even for a plain read, so every call here keeps the same
    /// request-to-response signature.
    /// </summary>
    public Task<GetAvatarsResponse> GetAvatars(GetAvatarsRequest request)
        => PostAsync<GetAvatarsRequest, GetAvatarsResponse>(x => x.GetAvatars, request);

    /// <summary>
    /// Any picture data travels inside the request object; this method does no size or format check
    /// of its own.
    /// </summary>
    public Task<UpdateProfilePictureResponse> UpdateProfilePicture(UpdateProfilePictureRequest request)
        => PostAsync<UpdateProfilePictureRequest, UpdateProfilePictureResponse>(x => x.UpdateProfilePicture, request);

    /// <summary>
    /// Deleting needs its own request type, kept separate from the update call.
    /// </summary>
    public Task<DeleteProfilePictureResponse> DeleteProfilePicture(DeleteProfilePictureRequest request)
        => PostAsync<DeleteProfilePictureRequest, DeleteProfilePictureResponse>(x => x.DeleteProfilePicture, request);

    //
    // Security
    //

    public Task<EnableBiometricAuthenticationSignStartResponse> EnableBiometricAuthenticationSignStart(EnableBiometricAuthenticationSignStartRequest request)
        => PostAsync<EnableBiometricAuthenticationSignStartRequest, EnableBiometricAuthenticationSignStartResponse>(x => x.EnableBiometricAuthenticationSignStart, request);

    /// <summary>
    /// Second half of the biometric enable pair. Because the class holds nothing between calls, any
    /// value from the Start response that Finish needs has to be copied into this request by the
    /// caller.
    /// </summary>
    public Task<EnableBiometricAuthenticationSignFinishResponse> EnableBiometricAuthenticationSignFinish(EnableBiometricAuthenticationSignFinishRequest request)
        => PostAsync<EnableBiometricAuthenticationSignFinishRequest, EnableBiometricAuthenticationSignFinishResponse>(x => x.EnableBiometricAuthenticationSignFinish, request);

    /// <summary>
    /// Disabling is a single call with no start and finish split, unlike enabling.
    /// </summary>
    public Task<DisableBiometricAuthenticationResponse> DisableBiometricAuthentication(DisableBiometricAuthenticationRequest request)
        => PostAsync<DisableBiometricAuthenticationRequest, DisableBiometricAuthenticationResponse>(x => x.DisableBiometricAuthentication, request);

    //
    // Instant Payment
    //

    public Task<EnableInstantPaymentSignStartResponse> EnableInstantPaymentSignStart(EnableInstantPaymentSignStartRequest request)
        => PostAsync<EnableInstantPaymentSignStartRequest, EnableInstantPaymentSignStartResponse>(x => x.EnableInstantPaymentSignStart, request);

    /// <summary>
    /// Same two-step pattern as the biometric enable; the caller carries whatever links this Finish
    /// request to the earlier Start.
    /// </summary>
    public Task<EnableInstantPaymentSignFinishResponse> EnableInstantPaymentSignFinish(EnableInstantPaymentSignFinishRequest request)
        => PostAsync<EnableInstantPaymentSignFinishRequest, EnableInstantPaymentSignFinishResponse>(x => x.EnableInstantPaymentSignFinish, request);

    /// <summary>
    /// Single call, mirroring DisableBiometricAuthentication.
    /// </summary>
    public Task<DisableInstantPaymentResponse> DisableInstantPayment(DisableInstantPaymentRequest request)
        => PostAsync<DisableInstantPaymentRequest, DisableInstantPaymentResponse>(x => x.DisableInstantPayment, request);

    //
    // Installation
    //

    public Task<RemoveMobileInstallationResponse> RemoveMobileInstallation(RemoveMobileInstallationRequest request)
        => PostAsync<RemoveMobileInstallationRequest, RemoveMobileInstallationResponse>(x => x.RemoveMobileInstallation, request);

    /// <summary>
    /// Forwarded like every other call; what blocking means is decided wherever the posted request
    /// is handled, not in this class.
    /// </summary>
    public Task<BlockOnlineTransactionsResponse> BlockOnlineTransactions(BlockOnlineTransactionsRequest request)
        => PostAsync<BlockOnlineTransactionsRequest, BlockOnlineTransactionsResponse>(x => x.BlockOnlineTransactions, request);

    //
    // Communication
    //

    public Task<GetCommunicationPreferencesResponse> GetCommunicationPreferences(GetCommunicationPreferencesRequest request)
        => PostAsync<GetCommunicationPreferencesRequest, GetCommunicationPreferencesResponse>(x => x.GetCommunicationPreferences, request);

    /// <summary>
    /// Pairs with GetCommunicationPreferences only by name; nothing here reads the current
    /// preferences before sending the update.
    /// </summary>
    public Task<UpdateCommunicationPreferencesResponse> UpdateCommunicationPreferences(UpdateCommunicationPreferencesRequest request)
        => PostAsync<UpdateCommunicationPreferencesRequest, UpdateCommunicationPreferencesResponse>(x => x.UpdateCommunicationPreferences, request);

    //
    // Limits
    //

    public Task<ModifyDailyLimitValidateResponse> ModifyDailyLimitValidate(ModifyDailyLimitValidateRequest request)
        => PostAsync<ModifyDailyLimitValidateRequest, ModifyDailyLimitValidateResponse>(x => x.ModifyDailyLimitValidate, request);

    /// <summary>
    /// Part of the daily limit flow. The Validate, SignGetConfig, SignStart, SignFinish sequence
    /// suggested by the names is not enforced, and each method can be called on its own.
    /// </summary>
    public Task<ModifyDailyLimitSignGetConfigResponse> ModifyDailyLimitSignGetConfig(ModifyDailyLimitSignGetConfigRequest request)
        => PostAsync<ModifyDailyLimitSignGetConfigRequest, ModifyDailyLimitSignGetConfigResponse>(x => x.ModifyDailyLimitSignGetConfig, request);

    /// <summary>
    /// Start step of the daily limit signing; it takes no data from the get-config call here.
    /// </summary>
    public Task<ModifyDailyLimitSignStartResponse> ModifyDailyLimitSignStart(ModifyDailyLimitSignStartRequest request)
        => PostAsync<ModifyDailyLimitSignStartRequest, ModifyDailyLimitSignStartResponse>(x => x.ModifyDailyLimitSignStart, request);

    /// <summary>
    /// Finish step; any link to the matching Start must be carried in this request.
    /// </summary>
    public Task<ModifyDailyLimitSignFinishResponse> ModifyDailyLimitSignFinish(ModifyDailyLimitSignFinishRequest request)
        => PostAsync<ModifyDailyLimitSignFinishRequest, ModifyDailyLimitSignFinishResponse>(x => x.ModifyDailyLimitSignFinish, request);

    /// <summary>
    /// The instant payment transaction limit flow repeats the four-step daily limit pattern with
    /// its own request and response types; the two flows share no code beyond PostAsync.
    /// </summary>
    public Task<ModifyInstantPaymentTransactionLimitValidateResponse> ModifyInstantPaymentTransactionLimitValidate(ModifyInstantPaymentTransactionLimitValidateRequest request)
        => PostAsync<ModifyInstantPaymentTransactionLimitValidateRequest, ModifyInstantPaymentTransactionLimitValidateResponse>(x => x.ModifyInstantPaymentTransactionLimitValidate, request);

    /// <summary>
    /// Get-config step for the transaction limit flow.
    /// </summary>
    public Task<ModifyInstantPaymentTransactionLimitSignGetConfigResponse> ModifyInstantPaymentTransactionLimitSignGetConfig(ModifyInstantPaymentTransactionLimitSignGetConfigRequest request)
        => PostAsync<ModifyInstantPaymentTransactionLimitSignGetConfigRequest, ModifyInstantPaymentTransactionLimitSignGetConfigResponse>(x => x.ModifyInstantPaymentTransactionLimitSignGetConfig, request);

    /// <summary>
    /// Start step for the transaction limit signing.
    /// </summary>
    public Task<ModifyInstantPaymentTransactionLimitSignStartResponse> ModifyInstantPaymentTransactionLimitSignStart(ModifyInstantPaymentTransactionLimitSignStartRequest request)
        => PostAsync<ModifyInstantPaymentTransactionLimitSignStartRequest, ModifyInstantPaymentTransactionLimitSignStartResponse>(x => x.ModifyInstantPaymentTransactionLimitSignStart, request);

    /// <summary>
    /// Finish step for the transaction limit signing.
    /// </summary>
    public Task<ModifyInstantPaymentTransactionLimitSignFinishResponse> ModifyInstantPaymentTransactionLimitSignFinish(ModifyInstantPaymentTransactionLimitSignFinishRequest request)
        => PostAsync<ModifyInstantPaymentTransactionLimitSignFinishRequest, ModifyInstantPaymentTransactionLimitSignFinishResponse>(x => x.ModifyInstantPaymentTransactionLimitSignFinish, request);

    /// <summary>
    /// The toggle flow has no Validate step, only get-config, start and finish.
    /// </summary>
    public Task<ToggleInstantPaymentSignGetConfigResponse> ToggleInstantPaymentSignGetConfig(ToggleInstantPaymentSignGetConfigRequest request)
        => PostAsync<ToggleInstantPaymentSignGetConfigRequest, ToggleInstantPaymentSignGetConfigResponse>(x => x.ToggleInstantPaymentSignGetConfig, request);

    /// <summary>
    /// Start step of the toggle signing, independent of any enable or disable call above.
    /// </summary>
    public Task<ToggleInstantPaymentSignStartResponse> ToggleInstantPaymentSignStart(ToggleInstantPaymentSignStartRequest request)
        => PostAsync<ToggleInstantPaymentSignStartRequest, ToggleInstantPaymentSignStartResponse>(x => x.ToggleInstantPaymentSignStart, request);

    /// <summary>
    /// Last step of the toggle flow. To add a new endpoint, add the member to ISettingsController
    /// and copy this shape, keeping the selector and both type arguments on the same request and
    /// response pair.
    /// </summary>
    public Task<ToggleInstantPaymentSignFinishResponse> ToggleInstantPaymentSignFinish(ToggleInstantPaymentSignFinishRequest request)
        => PostAsync<ToggleInstantPaymentSignFinishRequest, ToggleInstantPaymentSignFinishResponse>(x => x.ToggleInstantPaymentSignFinish, request);
}
