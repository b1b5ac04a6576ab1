using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Communication.Response.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace ZalriFen.Frontend.Shared.Modules.Authentication.Models
{
    /// <summary>
    /// UCR entry in the signing configuration; the status tells whether cards exist to answer a
    /// challenge.
    /// </summary>
    public class UcrScaAuthenticationConfigModel : ScaAuthenticationConfigModelBase
    {
        /// <summary>
        /// Card number selected by default for the challenge.
        /// </summary>
        public string SelectedPan { get; set; }

        /// <summary>
        /// Debet cards for dropdown selection
        /// </summary>
        public List<CardInfoModel> CardList { get; set; }

        /// <summary>
        /// Gives information regarding SCA-Signing status for UCR
        /// </summary>
        public ScaSigningUcrAuthenticationStatus ScaSigningUcrAuthenticationStatus { get; set; }
    }
}
