namespace ZalriFen.Frontend.Shared.Communication.Response.SignParameters
{
    /// <summary>
    /// Parameters for Itsme sign request
    /// </summary>
    public class ItsmeSignStartResponseParameters : SignStartResponseParametersBase
    {
        /// <summary>
        /// The URL to send the client to for authentication
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// The reference ID of the ITSME session, to be returned on completion
        /// </summary>
        public string ReferenceId { get; set; }

        /// <summary>
        /// The URL opened by the browser at SELVEZO Deeplink Calls, ideally we should pass deeplinkUrl but we built it at clientside that's why it be passed
        /// </summary>
        public string UrlRedirectAtSelvezo { get; set; }
    }
}
