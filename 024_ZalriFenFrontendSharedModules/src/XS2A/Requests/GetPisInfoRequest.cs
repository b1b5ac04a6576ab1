using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.XS2A.Requests
{
    /// <summary>
    /// Use the ConsentId returned by GetConsentInfoResponse.
    /// </summary>
    public class GetPisInfoRequest : RequestBase
    {
        /// <summary>
        /// Id of PIS consent
        /// </summary>
        public int ConsentId { get; set; }
    }
}
