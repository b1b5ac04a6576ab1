using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses
{
    /// <summary>
    /// Polling and return URLs come back together so the client can follow the redirect and then
    /// poll.
    /// </summary>
    public class CreateItsMeSessionResponse : ResponseWithMessageBase<GeneralResultCode>
    {
        /// <summary>
        /// Url to redirect user to ItsMe website
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// ReferenceId used for polling the status (see GetProspectStatusRequest)
        /// </summary>
        public string ReferenceId { get; set; }

        /// <summary>
        /// The url the SELVEZO mobile app is listening too. The user is to return to this url
        /// and SELVEZO will retrieve the status of the onboarding by this finalising the onboarding process.
        /// </summary>
        public string UrlRedirectSelvezo { get; set; }
    }
}
