namespace ZalriFen.Frontend.Shared.Communication.Request.SignParameters
{
    /// <summary>
    /// Parameters for Itsme sign request
    /// </summary>
    public class ItsmeSignStartRequestParameters : SignStartRequestParametersBase
    {
    }
}
