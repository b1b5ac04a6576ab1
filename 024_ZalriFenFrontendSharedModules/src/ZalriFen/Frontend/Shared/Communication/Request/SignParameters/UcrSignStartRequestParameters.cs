namespace ZalriFen.Frontend.Shared.Communication.Request.SignParameters
{
    /// <summary>
    /// Parameters for UCR sign request
    /// </summary>
    public class UcrSignStartRequestParameters : SignStartRequestParametersBase
    {
        /// <summary>
        ///  The challenge in base64 format, returned as plain text
        ///  This is calculated on the client device
        /// </summary>
        public string ClientCalculatedChallenge { get; set; }

        /// <summary>
        ///  Pan that is selected in the challenge display
        /// </summary>
        public string SelectedPan { get; set; }
    }
}
