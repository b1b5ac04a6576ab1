using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.InstallationFile;
using DrameLix.Logging;
using NorroTor;
using NorroTor.Extensions;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Registration.Enums;
using ZalriFen.Frontend.Shared.Modules.Registration.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Registration.Models;
using ZalriFen.Frontend.Shared.Modules.Registration.Requests;
using ZalriFen.Frontend.Shared.Modules.Registration.Responses;

namespace MobileApp.Shared.Services;

/// <summary>
/// Enrols this device: the activation codes, then the security code (PIN) chosen by the user, which
/// protects the new private key that is made here and never leaves the device unencrypted; once the
/// user confirmed (in web banking or the office), the server sends the installation file, which is
/// kept encrypted on the device.
/// </summary>
public class RegistrationService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IRegistrationController registrationController, IKeyPairProcessor keyPairProcessor)
    : BaseService(platform, logHandler, installationProcessor, securityApi), IRegistrationService
{
    public async Task<ControllerResult<StartRegistrationResponse>> StartRegistration(RegistrationType registrationType)
    {
        // The key pair takes a while; it is made while the user types the codes.
        keyPairProcessor.PreLoad();

        var response = await registrationController.StartRegistration(new StartRegistrationRequest { RegistrationType = registrationType });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<PostRegistrationCodesResponse>> CheckRegistrationNumbers(string subscriptionNumber, string installationNumber)
    {
        var response = await registrationController.PostRegistrationCodes(new PostRegistrationCodesRequest
        {
            AbonnementNr = DrameLix.Util.UtilFormatting.Unformat(subscriptionNumber ?? string.Empty),
            InstallationNumberWithCheckDigit = DrameLix.Util.UtilFormatting.Unformat(installationNumber ?? string.Empty)
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    /// <summary>
    /// Sends the new public key and the private key encrypted with a key made from the security
    /// code (with its salt and IV); the challenge is the device id signed with the new private key.
    /// </summary>
    public async Task<ControllerResult<PostPasswordResponse>> CheckSecurityCode(RegistrationType registrationType, string securityCode)
    {
        var keyPair = keyPairProcessor.GetKeyPair();
        var transmissionKey = SecurityApi.GenerateTransmissionKeyBasedOn(securityCode);
        var encryptedPrivateKey = SecurityApi.For(keyPair.ExportPrivateKey()).EncryptAes(transmissionKey.Key, transmissionKey.Iv).AsByteArray();

        var deviceInfo = Platform.UpdateManager.GetDeviceInfo();
        var deviceId = InstallatieFileUtils.GetUniqueId(Platform.UpdateManager);

        var response = await registrationController.PostPassword(new PostPasswordRequest
        {
            RegistrationType = registrationType,
            RegistrationInfo = new RegistrationInfoModel
            {
                EncryptedPrivateKey = Convert.ToBase64String(encryptedPrivateKey),
                Salt = Convert.ToBase64String(transmissionKey.Salt),
                Iv = Convert.ToBase64String(transmissionKey.Iv),
                PublicKey = Convert.ToBase64String(keyPair.ExportPublicKey()),
                Challenge = Convert.ToBase64String(SecurityApi.For(deviceId).SignAsymmetric(keyPair.GetPrivateKey()).AsByteArray()),
                DeviceId = deviceId,
                DeviceModel = deviceInfo?.DeviceName,
                DeviceOs = deviceInfo?.VersionName
            }
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    /// <summary>
    /// Asks whether the user confirmed the registration. Finished stores the installation file (and,
    /// with biometrics on, the security code for biometric log-in); ConfirmationNeeded is no error
    /// (the caller asks again); Restart is.
    /// </summary>
    public async Task<ControllerResult<ConfirmRegistrationResponse>> CheckConfirmationCodeStatus(bool isBiometricsEnabled, string securityCode)
    {
        var response = await registrationController.ConfirmRegistration(new ConfirmRegistrationRequest { IsFingerPrintEnabled = isBiometricsEnabled });
        var isSuccess = response?.ResultCode is RegistrationAction.Finished or RegistrationAction.ConfirmationNeeded;
        var result = CreateControllerResult(response, response?.Message, isSuccess ? GeneralResultCode.Success : GeneralResultCode.Error);

        if (response?.ResultCode == RegistrationAction.Finished)
        {
            var stored = InstallationProcessor.EncryptInstallationFile(response.InstallationFileName, response.InstallationFile, SecurityApi, Platform, LogHandler);
            result.HasError = !stored;

            if (stored && isBiometricsEnabled)
            {
                Platform.BiometricManager?.StorePincode(securityCode, response.InstallationFileName);
            }
        }

        return result;
    }
}
