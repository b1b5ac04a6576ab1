using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;

namespace ZalriFen.Frontend.Shared.Communication.Response
{
    /// <summary>
    /// A standard response when starting an SCA Sign
    /// providing information about the available methods
    /// </summary>
    public class SignStartResponseBase : ResponseBase<AuthenticationVerifyAction>
    {
        /// <summary>
        /// The challenge provided by the server
        /// </summary>
        public string Challenge { get; set; }

        /// <summary>
        /// Inspection files 
        /// </summary>
        public InstallationFileResult InstallationFileResult { get; set; }

        /// <summary>
        /// Information from backend about used authentication modus
        /// </summary>
        public AuthenticationModus AuthenticationModusPki { get; set; }

        /// <summary>
        /// Information on how many tries are left before block (ca. 3)
        /// </summary>
        public MobilePkiPinInfoModel PinInfo { get; set; }

        /// <summary>
        /// Message to show on the signing screen.
        /// </summary>
        public MessageModel Message { get; set; }

    }
}
