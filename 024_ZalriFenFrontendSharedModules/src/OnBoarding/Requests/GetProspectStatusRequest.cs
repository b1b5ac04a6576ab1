/*
 * Prospect status poll by hashed id, such as the one CreateProspectResponse returns.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Requests
{
    public class GetProspectStatusRequest : RequestBase
    {
        public string HashedId { get; set; }
    }
}
