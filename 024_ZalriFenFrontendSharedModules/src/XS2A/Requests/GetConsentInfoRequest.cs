using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.XS2A.Requests
{
    /// <summary>
    /// First call in a consent flow; the answer gives the numeric consent id.
    /// </summary>
    public class GetConsentInfoRequest : RequestBase
    {
        /// <summary>
        /// Id received by PSU
        /// </summary>
        public string XS2AIdentifier { get; set; }
    }
}
