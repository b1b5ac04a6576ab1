using ZalriFen.Frontend.Shared.Communication.Response.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Authentication.Models
{
    /// <summary>
    /// PKI entry in the signing configuration, with the login modus that decides between biometrics
    /// and PIN.
    /// </summary>
    public class PkiScaAuthenticationConfigModel : ScaAuthenticationConfigModelBase
    {
        /// <summary>
        /// Indicates login modus for user
        /// </summary>
        public AuthenticationModus AuthenticationModus { get; set; }

        /// <summary>
        /// Gives information regarding login status for PKI
        /// </summary>
        public ScaSigningPkiAuthenticationStatus ScaSigningPkiAuthenticationStatus { get; set; }
    }
}
