using ZalriFen.Frontend.Shared.Communication.Response.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Authentication.Models
{
    /// <summary>
    /// Itsme entry in the signing configuration list, carrying whether that method may be offered.
    /// </summary>
    public class ItsmeScaAuthenticationConfigModel : ScaAuthenticationConfigModelBase
    {
        /// <summary>
        /// Gives information regarding SCA-Signing status for Itsme
        /// </summary>
        public ScaSigningItsmeAuthenticationStatus ScaSigningItsmeAuthenticationStatus { get; set; }
    }
}
