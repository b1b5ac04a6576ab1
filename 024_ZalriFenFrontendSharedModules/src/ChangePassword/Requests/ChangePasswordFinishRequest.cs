using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.ChangePassword.Requests {

    /// <summary>
    /// Second password change step, carrying the signature over the challenge from
    /// ChangePasswordStartResponse.
    /// </summary>
    public class ChangePasswordFinishRequest : RequestBase {

        /// <summary>
        /// Signature that was created from the start challenge
        /// </summary>
        public string Signature { get; set; }
    }
}
