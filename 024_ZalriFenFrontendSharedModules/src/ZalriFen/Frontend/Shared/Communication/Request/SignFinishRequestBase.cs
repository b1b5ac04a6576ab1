using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Communication.Request
{
    /// <summary>
    /// Base request class for SignFinish
    /// </summary>
    public class SignFinishRequestBase : RequestBase
    {
        /// <summary>
        /// Signed challenge produced on the device.
        /// </summary>
        public string Signature { get; set; }
        /// <summary>
        /// Authentication method used, this is used in the backend
        /// to determine which signing validation to execute as well as what response
        /// to send.
        /// </summary>
        public AuthenticationMethod AuthenticationMethod { get; set; }
    }
}
