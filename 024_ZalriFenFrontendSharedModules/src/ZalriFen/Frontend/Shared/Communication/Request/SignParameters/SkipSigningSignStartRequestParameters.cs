namespace ZalriFen.Frontend.Shared.Communication.Request.SignParameters
{
    /// <summary>
    /// Parameters for SkipSigning sign request
    /// </summary>
    public class SkipSigningSignStartRequestParameters : SignStartRequestParametersBase
    {
    }
}
