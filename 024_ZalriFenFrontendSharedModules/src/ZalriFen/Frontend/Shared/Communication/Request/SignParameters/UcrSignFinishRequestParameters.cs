namespace ZalriFen.Frontend.Shared.Communication.Request.SignParameters
{
    /// <summary>
    /// Parameters for UCR sign request
    /// </summary>
    public class UcrSignFinishRequestParameters : SignFinishRequestParametersBase
    {
        /// <summary>
        ///  The response to the UCR challenge
        /// </summary>
        public string UcrResponse { get; set; }
    }
}
