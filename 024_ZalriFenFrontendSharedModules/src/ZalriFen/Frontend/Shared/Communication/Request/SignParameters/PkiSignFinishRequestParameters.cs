namespace ZalriFen.Frontend.Shared.Communication.Request.SignParameters
{
    /// <summary>
    /// Parameters for PKI sign request
    /// </summary>
    public class PkiSignFinishRequestParameters : SignFinishRequestParametersBase
    {
        /// <summary>
        ///  The signed challenge in base64 format, returned as plain text, signed by PKI-device
        /// </summary>
        public string Signature { get; set; }
    }
}
