using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;

namespace ZalriFen.Frontend.Shared.Communication.Response.SignParameters
{
    /// <summary>
    /// PKI start data: attempt counters and which modus to present to the user.
    /// </summary>
    public class PkiSignStartResponseParameters : SignStartResponseParametersBase
    {
        /// <summary>
        /// Information on how many tries are left before block (ca. 3)
        /// </summary>
        public MobilePkiPinInfoModel PinInfo { get; set; }

        /// <summary>
        /// Information from backend about used authentication modus
        /// </summary>
        public AuthenticationModus AuthenticationModusPki { get; set; }
    }
}
