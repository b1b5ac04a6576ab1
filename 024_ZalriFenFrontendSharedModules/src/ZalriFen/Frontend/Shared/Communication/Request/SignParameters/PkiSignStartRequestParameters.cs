namespace ZalriFen.Frontend.Shared.Communication.Request.SignParameters
{
    /// <summary>
    /// Parameters for PKI sign request
    /// </summary>
    public class PkiSignStartRequestParameters : SignStartRequestParametersBase
    {
        /// <summary>
        ///  The challenge in base64 format, returned as plain text
        ///  This is calculated on the client device
        /// </summary>
        public string ClientCalculatedChallenge { get; set; }
    }
}
