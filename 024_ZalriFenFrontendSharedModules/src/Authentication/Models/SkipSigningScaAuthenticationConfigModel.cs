using ZalriFen.Frontend.Shared.Communication.Response.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Authentication.Models
{
    /// <summary>
    /// Entry telling whether signing may be skipped altogether.
    /// </summary>
    public class SkipSigningScaAuthenticationConfigModel : ScaAuthenticationConfigModelBase
    {
        /// <summary>
        /// Gives information regarding SCA-Signing status for SkipSigning
        /// </summary>
        public ScaSigningSkipSigningAuthenticationStatus ScaSigningSkipSigningAuthenticationStatus { get; set; }
    }
}
