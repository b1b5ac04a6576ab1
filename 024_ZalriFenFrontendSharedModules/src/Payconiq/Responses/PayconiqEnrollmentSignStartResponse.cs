using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;

namespace ZalriFen.Frontend.Shared.Modules.Payconiq.Responses
{
    /// <summary>
    /// First step of enrollment signing; the challenge is signed and sent back in the finish
    /// request.
    /// </summary>
    public class PayconiqEnrollmentSignStartResponse : ResponseBase<AuthenticationVerifyAction>
    {
        public string Challenge { get; set; }
        public InstallationFileResult InstallationFileResult { get; set; }

        /// <summary>
        /// The authentication modus of the pki. Use this one instead of the one in Authentication result
        /// </summary>
        public AuthenticationModus AuthenticationModusPki { get; set; }

        //PinInfo to show to the user upon successful sign of a certain message.
        public MobilePkiPinInfoModel PinInfo { get; set; }

        public MessageModel Message { get; set; }
    }
}
