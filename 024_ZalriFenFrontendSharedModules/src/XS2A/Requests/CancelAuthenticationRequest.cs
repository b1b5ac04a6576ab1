using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.XS2A.Requests
{
    /// <summary>
    /// Cancels the pending third-party authentication with this identifier.
    /// </summary>
    public class CancelAuthenticationRequest : RequestBase
    {
        /// <summary>
        /// Id received by PSU
        /// </summary>
        public string XS2AIdentifier { get; set; }
    }
}
