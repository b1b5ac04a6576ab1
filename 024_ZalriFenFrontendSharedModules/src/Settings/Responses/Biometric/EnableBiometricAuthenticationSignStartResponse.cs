/*
 * This is the start reply of enabling biometric authentication, coded by
 * UpdateBiometricAuthenticationResult. It returns a challenge string, an installation file result,
 * the PKI authentication mode, PIN information and a message model.
 */
using ZalriFen.Frontend.Shared.Modules.Installation.Models;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Settings.Enums;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.Biometric
{
    public class EnableBiometricAuthenticationSignStartResponse : ResponseBase<UpdateBiometricAuthenticationResult>
    {
        public string Challenge { get; set; }

        public InstallationFileResult InstallationFileResult { get; set; }

        public AuthenticationModus AuthenticationModusPki { get; set; }

        public MobilePkiPinInfoModel PinInfo { get; set; }

        public MessageModel Message { get; set; }
    }
}
