namespace ZalriFen.Frontend.Shared.Communication.Response.SignParameters
{
    /// <summary>
    /// Parameters for SkipSigning sign request
    /// </summary>
    public class SkipSigningSignStartResponseParameters : SignStartResponseParametersBase
    {
    }
}
