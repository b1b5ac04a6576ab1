/*
 * Runs a three-step change of the PIN that protects the user's locally held private key, with each
 * step sent through the change-password controller. Start sends the installation file and, on
 * success, replaces the local copy with the one returned. Finish signs the challenge from Start's
 * response with the key unlocked by the PIN. Confirm decrypts the private key with the current
 * PIN, re-encrypts it under the new PIN, signs the new-PIN challenge and sends it all. On success
 * it swaps the installation file and refreshes the biometric PIN. Every step maps the controller's
 * result code into a ControllerResult with an authentication action.
 */
using System;
using System.Threading.Tasks;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Enums;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Interfaces;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Requests;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Responses;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;
using DrameLix;
using DrameLix.Logging;
using DrameLix.Util;
using NorroTor;
using NorroTor.Extensions;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using Convert = System.Convert;

namespace MobileApp.Shared.Services
{
    public class ChangePasswordService: BaseService, IChangePasswordService
    {
        /// <summary>
        /// Carries all three requests; this class only builds requests and handles results around
        /// it.
        /// </summary>
        private readonly IChangePasswordController _changePasswordController;
        /// <summary>
        /// Read only to learn whether biometric login is on after a confirmed change.
        /// </summary>
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// The shared dependencies go to BaseService, which exposes them as Platform, LogHandler,
        /// InstallationProcessor and SecurityApi for the steps below.
        /// </summary>
        public ChangePasswordService(IPlatform platform, ILogHandler logHandler,
            IInstallationProcessor installationProcessor, ISecurityApi securityApi,
            IChangePasswordController changePasswordController, ISettingsService settingsService) : base(platform,
            logHandler, installationProcessor, securityApi)
        {
            _settingsService = settingsService;
            _changePasswordController = changePasswordController;
        }
        
        public async Task<ControllerResult<ChangePasswordStartResponse>> ChangePasswordStart(string installationFileName, byte[] installationFileByteArray)
        {
            var installationFileInfo = new Tuple<string, byte[]>(installationFileName, installationFileByteArray);
            
            var request = new ChangePasswordStartRequest
            {
                InstallationFileInfo = installationFileInfo
            };
            
            var changePasswordStartResponse = await _changePasswordController.ChangePasswordStart(request);

            // Both checks are needed: a successful start without a file result leaves the local
            // installation file untouched.
            if (changePasswordStartResponse.ResultCode == ChangePasswordResult.Success &&
                changePasswordStartResponse.InstallationFileResult != null)
            {
                ReplaceInstallationFile(changePasswordStartResponse.InstallationFileResult, installationFileName);
            }

            // The controller's message is passed through unchanged; a result code outside the
            // three mapped ones throws here.
            return CreateControllerResult(changePasswordStartResponse, changePasswordStartResponse.Message, MapResultCode(changePasswordStartResponse.ResultCode));
        }
        
        public async Task<ControllerResult<ChangePasswordFinishResponse>> ChangePasswordFinish(ChangePasswordStartResponse signStartResponse, string pin)
        {
            var currentUser = BaseService.GetCurrentUser();
            
            // The encrypted private key comes from Start's installation file result, and
            // IsOudePubliekeSleutel tells the signer which key format the user still has.
            var signature = InstallationProcessor.GetSignature(SecurityApi, LogHandler, pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult?.User?.EncryptedPrivateKey, currentUser.IsOudePubliekeSleutel);
            
            var request = new ChangePasswordFinishRequest
            {
                Signature = signature
            };
            
            var changePasswordFinishResponse = await _changePasswordController.ChangePasswordFinish(request);

            return CreateControllerResult(changePasswordFinishResponse, changePasswordFinishResponse.Message, MapResultCode(changePasswordFinishResponse.ResultCode));
        }
        
        public async Task<ControllerResult<ChangePasswordConfirmResponse>> ChangePasswordConfirm(string installationFileName, byte[] installationFileByteArray, string encryptedPrivateKey, string newPinChallenge, string currentPin, string newPin, string newPinRepeat)
        {
            // The user is read from preferences under "CurrentUser"; its flag decides how the old
            // key is derived and is cleared after success.
            var currentUser = PreferencesUtils.GetObject<LoginUser>("CurrentUser");
            
            var installationFileInfo = new Tuple<string, byte[]>(installationFileName, installationFileByteArray);

            // encryptedPrivateKey must hold Base64 key, salt and IV joined by '#', as parsed by
            // GetOldKeyParameters.
            var oldKeyParameters = GetOldKeyParameters(encryptedPrivateKey);
            
            var oldTransmissionKey = SecurityApi.GenerateTransmissionKeyBasedOn(currentPin, oldKeyParameters.Salt, oldKeyParameters.Iv, currentUser.IsOudePubliekeSleutel, true);

            // The new key reuses the old salt and the IV of the old transmission key with the new
            // PIN, in the new key format as the flag is cleared below; the request therefore sends
            // this IV and salt so the server can store them with the re-encrypted key.
            var newTransmissionKey = SecurityApi.GenerateTransmissionKeyWithSaltAndIvBasedOn(newPin, oldKeyParameters.Salt, oldTransmissionKey.Iv, false);

            // Decrypteer private key met old info 
            var plainPrivateKey = SecurityApi.For(oldKeyParameters.EncryptedPrivateKey).DecryptAes(oldTransmissionKey.Key, oldTransmissionKey.Iv).AsByteArray();

            // Encrypteer private key met new info 
            var encryptedPrivateKeyWithNewParams = SecurityApi.For(plainPrivateKey).EncryptAes(newTransmissionKey.Key, newTransmissionKey.Iv).AsByteArray();

            // Signed challange met oude priv key
            var rsaParameters = plainPrivateKey.ImportPrivateKey();

            // The signature over newPinChallenge is made with the key recovered through
            // currentPin, so no PIN value is placed in the request.
            var signature = SecurityApi.For(newPinChallenge)
                .SignAsymmetric(rsaParameters.GetPrivateKey()).AsByteArray();
            
            // All binary values travel as Base64; Salt and Iv come from newTransmissionKey, which
            // reuses the old salt and IV.
            var request = new ChangePasswordConfirmRequest
            {
                EncryptedPrivateKey = Convert.ToBase64String(encryptedPrivateKeyWithNewParams),
                Iv = Convert.ToBase64String(newTransmissionKey.Iv),
                Salt = Convert.ToBase64String(newTransmissionKey.Salt),
                Signature = Convert.ToBase64String(signature),
                InstallationFileInfo = installationFileInfo
            };

            var response = await _changePasswordController.ChangePasswordConfirm(request);
           
            // The result is built before any local change, so a failed confirm returns it without
            // touching the file, the biometric PIN or the flag.
            var controllerResult = CreateControllerResult(response, response.Message, MapResultCode(response.ResultCode));

            if (response.ResultCode != ChangePasswordResult.Success)
            {
                return controllerResult;
            }
            
            // If the server sends a new installation file it replaces the local one under the
            // original name.
            if (response.InstallationFileResult != null)
            {
                ReplaceInstallationFile(response.InstallationFileResult, installationFileName);
            }
            
            // The biometric PIN is keyed by installation file name, using the server's name when
            // one came back and the caller's otherwise. Removing it first means the old PIN is not
            // left stored when biometrics are off.
            Platform.BiometricManager.RemovePincode(response.InstallationFileResult?.FileName ?? installationFileName);
            
            // The new PIN is stored only when the profile says biometric login is on.
            if (await IsBiometricAuthenticationEnabled())
            {
                Platform.BiometricManager.StorePincode(newPin, response.InstallationFileResult?.FileName ?? installationFileName);
            }
            
            // Cleared to match the new key, which was derived with the flag set to false.
            currentUser.IsOudePubliekeSleutel = false;
            return controllerResult;
        }
        
        /// <summary>
        /// Translates the three change-password outcomes, e.g. NoSuccessAllowNewAttempt becomes
        /// Retry and NoSuccessBlockInstallation becomes LogoutAndBlock; any other value throws with
        /// a localized message.
        /// </summary>
        private static AuthenticationVerifyAction MapResultCode(ChangePasswordResult changePasswordResult)
        {
            switch (changePasswordResult)
            {
                case ChangePasswordResult.Success:
                    return AuthenticationVerifyAction.Success;
                case ChangePasswordResult.NoSuccessAllowNewAttempt:
                    return AuthenticationVerifyAction.Retry;
                case ChangePasswordResult.NoSuccessBlockInstallation:
                    return AuthenticationVerifyAction.LogoutAndBlock;
                default:
                    throw new ArgumentOutOfRangeException(string.Format(AppResources.general_exception_result_code, changePasswordResult));
            }
        }
        
        /// <summary>
        /// Splitting on '#' must give exactly three parts, so "a#b" or "a#b#c#d" throws. "a#b#"
        /// passes and yields an empty IV, since an empty Base64 segment decodes to an empty array;
        /// a segment that is not Base64 throws FormatException.
        /// </summary>
        private static TransmissionKeyParameter GetOldKeyParameters(string encryptedPrivateKeyParts)
        {
            var encryptedPrivateKeyPartsArray = encryptedPrivateKeyParts.Split('#');

            if (encryptedPrivateKeyPartsArray.Length != 3)
            {
                throw new Exception("encryptedPrivateKeyParts invalid!");
            }

            return new TransmissionKeyParameter
            {
                EncryptedPrivateKey = Convert.FromBase64String(encryptedPrivateKeyPartsArray[0]),
                Salt = Convert.FromBase64String(encryptedPrivateKeyPartsArray[1]),
                Iv = Convert.FromBase64String(encryptedPrivateKeyPartsArray[2]),
            };
        }

        /// <summary>
        /// A missing profile counts as biometrics disabled.
        /// </summary>
        private async Task<bool> IsBiometricAuthenticationEnabled()
        {
            var profile = await _settingsService.GetProfile();

            return profile?.IsBiometricAuthEnabled ?? false;
        }
    }
}
