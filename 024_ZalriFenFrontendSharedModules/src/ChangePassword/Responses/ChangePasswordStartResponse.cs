using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Enums;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;

namespace ZalriFen.Frontend.Shared.Modules.ChangePassword.Responses {

    /// <summary>
    /// Response to the first step of a password change; the client signs Challenge and sends the
    /// signature on.
    /// </summary>
    public class ChangePasswordStartResponse : ResponseBase<ChangePasswordResult> {

        /// <summary>
        /// String that must be signed in the second part of the process
        /// </summary>
        public string Challenge { get; set; }
        /// <summary>
        /// Result of handling the installation file sent with the start request.
        /// </summary>
        public InstallationFileResult InstallationFileResult { get; set; }
        /// <summary>
        /// PIN state for mobile PKI.
        /// </summary>
        public MobilePkiPinInfoModel PinInfo { get; set; }
        /// <summary>
        /// Optional user-facing message.
        /// </summary>
        public MessageModel Message { get; set; }
    }
}
