using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Enums;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;

namespace ZalriFen.Frontend.Shared.Modules.ChangePassword.Responses {

    /// <summary>
    /// Response to the confirm step of a password change; the result code is a
    /// ChangePasswordResult.
    /// </summary>
    public class ChangePasswordConfirmResponse : ResponseBase<ChangePasswordResult> {

        /// <summary>
        /// Result of handling the installation file sent with the confirm request.
        /// </summary>
        public InstallationFileResult InstallationFileResult { get; set; }
        /// <summary>
        /// Optional user-facing message.
        /// </summary>
        public MessageModel Message { get; set; }
        /// <summary>
        /// When you need to reset the challenge, do a Retry containing the last returned challenge
        /// </summary>
        public string RetryChallenge { get; set; }
    }
}
