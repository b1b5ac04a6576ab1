/*
 * KYC status poll by hashed id; the caller repeats it while the reply's ContinuePolling is true.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Requests
{
    public class GetKycConfigStatusRequest : RequestBase
    {
        public string HashedId { get; set; }
    }
}
