using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace ZalriFen.Frontend.Shared.Modules.Authentication.Models
{
    /// <summary>
    /// Everything needed to show a UCR ticket: card choice, challenges and which UCR variant to
    /// use.
    /// </summary>
    public class MobileUcrTicketDisplayModel
    {
        /// <summary>
        /// Card number preselected in the dropdown; it should match one entry of the card list.
        /// </summary>
        public string SelectedPan { get; set; }

        /// <summary>
        /// Debet cards for dropdown selection
        /// </summary>
        public List<CardInfoModel> CardList { get; set; }

        /// <summary>
        /// The set of challenges displayed to the user
        /// </summary>
        public List<MobileDisplayableChallengeModel> Challenges { get; set; }

        /// <summary>
        /// Which variant of UCR must be used to answer the ticket
        /// </summary>
        public AuthenticationUcrMethod UcrMethod { get; set; }
    }
}
