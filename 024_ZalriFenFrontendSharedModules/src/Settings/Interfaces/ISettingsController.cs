/*
 * Declares the settings operations that a controller exposes on top of IController. The calls sit
 * under about, customer, profile, biometric, instant payment, installation, security and
 * communication headings, and each takes one request object and returns a Task of a dedicated
 * response type. Biometric enabling is a SignStart and SignFinish pair. The daily limit and the
 * instant payment transaction limit each have Validate, SignGetConfig, SignStart and SignFinish
 * calls. The System import brings in the Obsolete attribute used on three instant payment calls.
 * The interface enforces no order among any of these calls.
 */
using System;
using QuaroNo;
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

namespace ZalriFen.Frontend.Shared.Modules.Settings.Interfaces
{
    public interface ISettingsController : IController
    {
        //About
        System.Threading.Tasks.Task<GetAboutInfoResponse> GetAboutInfo(GetAboutInfoRequest request);

        /// <summary>
        /// GetDailyLimits and GetInstantPaymentLimits sit under the About heading only by
        /// placement; that heading is a plain comment and does not affect the contract.
        /// </summary>
        System.Threading.Tasks.Task<GetDailyLimitsResponse> GetDailyLimits(GetDailyLimitsRequest request);

        System.Threading.Tasks.Task<GetInstantPaymentLimitsResponse> GetInstantPaymentLimits(GetInstantPaymentLimitsRequest request);

        // Customer
        System.Threading.Tasks.Task<GetCustomerInfoResponse> GetCustomerInfo(GetCustomerInfoRequest request);

        /// <summary>
        /// UpdateCustomerInfo is the only write in the customer group and has a request type
        /// separate from GetCustomerInfo's.
        /// </summary>
        System.Threading.Tasks.Task<UpdateCustomerInfoResponse> UpdateCustomerInfo(UpdateCustomerInfoRequest request);

        // Profile
        System.Threading.Tasks.Task<GetProfileResponse> GetProfile(GetProfileRequest request);

        /// <summary>
        /// GetAvatars, UpdateProfilePicture and DeleteProfilePicture each have their own request
        /// and response types, so an upload result and a removal result are typed apart.
        /// </summary>
        System.Threading.Tasks.Task<GetAvatarsResponse> GetAvatars(GetAvatarsRequest request);

        System.Threading.Tasks.Task<UpdateProfilePictureResponse> UpdateProfilePicture(UpdateProfilePictureRequest request);

        System.Threading.Tasks.Task<DeleteProfilePictureResponse> DeleteProfilePicture(DeleteProfilePictureRequest request);

        // Biometric authentication
        System.Threading.Tasks.Task<EnableBiometricAuthenticationSignStartResponse> EnableBiometricAuthenticationSignStart(EnableBiometricAuthenticationSignStartRequest request);

        /// <summary>
        /// The finish step of biometric enabling has a request type of its own, and its signature
        /// does not tie it to a prior EnableBiometricAuthenticationSignStart call.
        /// </summary>
        System.Threading.Tasks.Task<EnableBiometricAuthenticationSignFinishResponse> EnableBiometricAuthenticationSignFinish(EnableBiometricAuthenticationSignFinishRequest request);

        /// <summary>
        /// Disabling biometric authentication is a single call with no signing pair, unlike
        /// enabling.
        /// </summary>
        System.Threading.Tasks.Task<DisableBiometricAuthenticationResponse> DisableBiometricAuthentication(DisableBiometricAuthenticationRequest request);

        // Instant Payment
        [Obsolete]
        System.Threading.Tasks.Task<EnableInstantPaymentSignStartResponse> EnableInstantPaymentSignStart(EnableInstantPaymentSignStartRequest request);

        /// <summary>
        /// A bare Obsolete attribute makes every call site raise a compiler warning with no
        /// message, and unlike the stored transfer methods it names no replacement.
        /// </summary>
        [Obsolete]
        System.Threading.Tasks.Task<EnableInstantPaymentSignFinishResponse> EnableInstantPaymentSignFinish(EnableInstantPaymentSignFinishRequest request);
        
        /// <summary>
        /// The three obsolete instant payment calls are still part of the contract, so every
        /// implementing class must still provide them.
        /// </summary>
        [Obsolete]
        System.Threading.Tasks.Task<DisableInstantPaymentResponse> DisableInstantPayment(DisableInstantPaymentRequest request);

        // Installation
        System.Threading.Tasks.Task<RemoveMobileInstallationResponse> RemoveMobileInstallation(RemoveMobileInstallationRequest request);

        // Security
        System.Threading.Tasks.Task<BlockOnlineTransactionsResponse> BlockOnlineTransactions(BlockOnlineTransactionsRequest request);

        // Communication
        System.Threading.Tasks.Task<GetCommunicationPreferencesResponse> GetCommunicationPreferences(GetCommunicationPreferencesRequest request);

        /// <summary>
        /// Communication preferences are read and written through two separately typed calls.
        /// </summary>
        System.Threading.Tasks.Task<UpdateCommunicationPreferencesResponse> UpdateCommunicationPreferences(UpdateCommunicationPreferencesRequest request);

        /// <summary>
        /// ModifyDailyLimitValidate returns its own response type, distinct from the three signing
        /// calls, so validation results are typed apart from signing results.
        /// </summary>
        System.Threading.Tasks.Task<ModifyDailyLimitValidateResponse> ModifyDailyLimitValidate(ModifyDailyLimitValidateRequest request);

        System.Threading.Tasks.Task<ModifyDailyLimitSignGetConfigResponse> ModifyDailyLimitSignGetConfig(ModifyDailyLimitSignGetConfigRequest request);

        System.Threading.Tasks.Task<ModifyDailyLimitSignStartResponse> ModifyDailyLimitSignStart(ModifyDailyLimitSignStartRequest request);

        System.Threading.Tasks.Task<ModifyDailyLimitSignFinishResponse> ModifyDailyLimitSignFinish(ModifyDailyLimitSignFinishRequest request);

        /// <summary>
        /// The instant payment transaction limit has the same four-call shape as the daily limit,
        /// with a separate type for every step.
        /// </summary>
        System.Threading.Tasks.Task<ModifyInstantPaymentTransactionLimitValidateResponse> ModifyInstantPaymentTransactionLimitValidate(ModifyInstantPaymentTransactionLimitValidateRequest request);

        System.Threading.Tasks.Task<ModifyInstantPaymentTransactionLimitSignGetConfigResponse> ModifyInstantPaymentTransactionLimitSignGetConfig(ModifyInstantPaymentTransactionLimitSignGetConfigRequest request);

        System.Threading.Tasks.Task<ModifyInstantPaymentTransactionLimitSignStartResponse> ModifyInstantPaymentTransactionLimitSignStart(ModifyInstantPaymentTransactionLimitSignStartRequest request);

        System.Threading.Tasks.Task<ModifyInstantPaymentTransactionLimitSignFinishResponse> ModifyInstantPaymentTransactionLimitSignFinish(ModifyInstantPaymentTransactionLimitSignFinishRequest request);

        /// <summary>
        /// Instant payment toggling has SignGetConfig, SignStart and SignFinish but no Validate
        /// step, unlike the two limit changes above.
        /// </summary>
        System.Threading.Tasks.Task<ToggleInstantPaymentSignGetConfigResponse> ToggleInstantPaymentSignGetConfig(ToggleInstantPaymentSignGetConfigRequest request);

        System.Threading.Tasks.Task<ToggleInstantPaymentSignStartResponse> ToggleInstantPaymentSignStart(ToggleInstantPaymentSignStartRequest request);

        System.Threading.Tasks.Task<ToggleInstantPaymentSignFinishResponse> ToggleInstantPaymentSignFinish(ToggleInstantPaymentSignFinishRequest request);
    }
}
