using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Enums;

namespace ZalriFen.Frontend.Shared.Modules.ChangePassword.Responses {

    /// <summary>
    /// Response to the finish step of a password change, which checks the signature over the start
    /// challenge.
    /// </summary>
    public class ChangePasswordFinishResponse : ResponseBase<ChangePasswordResult> {

        /// <summary>
        /// Challenge returned by this step.
        /// </summary>
        public string Challenge { get; set; }
        /// <summary>
        /// When you NEED to retry the response, use this to indicate to the client to do a retry, containing this challenge
        /// </summary>
        public string RetryChallenge { get; set; }
        /// <summary>
        /// PIN state for mobile PKI.
        /// </summary>
        public MobilePkiPinInfoModel PinInfo { get; set; }
        /// <summary>
        /// Optional user-facing message.
        /// </summary>
        public MessageModel Message { get; set; }
        /// <summary>
        /// Text to display to the user before allowing to choose new password
        /// </summary>
        public string ChooseNewPasswordTxt { get; set; }
    }
}
