using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Communication.Response.SignParameters
{
    /// <summary>
    /// Parameters for Itsme sign request
    /// </summary>
    public class ItsmeSignFinishResponseParameters : SignFinishResponseParametersBase
    {
        /// <summary>
        /// The itsme status to convey to user
        /// </summary>
        public AuthenticationItsmeStatus ItsmeStatus { get; set; }
    }
}
