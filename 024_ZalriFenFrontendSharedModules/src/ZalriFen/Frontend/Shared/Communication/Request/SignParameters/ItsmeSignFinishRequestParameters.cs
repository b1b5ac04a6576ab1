namespace ZalriFen.Frontend.Shared.Communication.Request.SignParameters
{
    /// <summary>
    /// Parameters for Itsme sign request
    /// </summary>
    public class ItsmeSignFinishRequestParameters : SignFinishRequestParametersBase
    {
        /// <summary>
        /// The reference ID of the ITSME session
        /// </summary>
        public string ReferenceId { get; set; }
    }
}
