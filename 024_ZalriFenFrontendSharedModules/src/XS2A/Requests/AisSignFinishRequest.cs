using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.XS2A.Requests
{
    /// <summary>
    /// Completes the AIS signing begun by AisSignStartRequest.
    /// </summary>
    public class AisSignFinishRequest : RequestBase
    {
        /// <summary>
        /// Response from eid application. Not needed for Challenge Response.
        /// </summary>
        public string Signature { get; set; }

        /// <summary>
        /// Store the mean by which the authentication was done. (Normal / Biometric / Applock / ...)
        /// </summary>
        public AuthenticationMethod AuthenticationMethod { get; set; }
    }
}
