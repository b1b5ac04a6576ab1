using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.XS2A.Requests
{
    /// <summary>
    /// Use the ConsentId returned by GetConsentInfoResponse.
    /// </summary>
    public class GetAisInfoRequest : RequestBase
    {
        /// <summary>
        /// Id of AIS consent
        /// </summary>
        public int ConsentId { get; set; }
    }
}
