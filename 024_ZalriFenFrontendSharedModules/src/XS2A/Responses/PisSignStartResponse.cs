/*
 * Response to starting a PIS signing step, with an AuthenticationVerifyAction result, a challenge,
 * the installation file check result, the PKI authentication mode, pin information and a message.
 */
using ZalriFen.Frontend.Shared.Modules.Installation.Models;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;

namespace ZalriFen.Frontend.Shared.Modules.XS2A.Responses
{
    public class PisSignStartResponse : ResponseBase<AuthenticationVerifyAction>
    {
        /// <summary>
        /// This type has the same members as AisSignStartResponse.
        /// </summary>
        public string Challenge { get; set; }

        public InstallationFileResult InstallationFileResult { get; set; }

        public AuthenticationModus AuthenticationModusPki { get; set; }

        /// <summary>
        /// Used to display information about the pin code on the screen.
        /// </summary>
        public MobilePkiPinInfoModel PinInfo { get; set; }

        public MessageModel Message { get; set; }
    }
}
