using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses
{
    /// <summary>
    /// Polled after SetKycConfig using its HashedId.
    /// </summary>
    public class GetKycConfigStatusResponse : ResponseWithMessageBase<GetKycConfigStatusResultCode>
    {
        /// <summary>
        /// True: keep polling until we reach a final state <br/>
        /// False: stop polling, there was reached a final state
        /// </summary>
        public bool ContinuePolling { get; set; }

        /// <summary>
        /// Interval in milliseconds if polling is necessary.
        /// </summary>
        public int PolingIntervalInMs { get; set; }
    }
}
