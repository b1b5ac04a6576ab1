/*
 * Carries favorites as three ordered lists of identifiers: bank account numbers, card numbers and
 * investments. Unlike the other favorite requests, it does not derive from RequestBase.
 */
using System.Collections.Generic;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace ZalriFen.Frontend.Shared.Modules.Favorites.Requests
{
    public class ModifyFavoritesOrderRequest
    {
        public List<string> BankAccountNumbers { get; set; }

        public List<string> CardPanNumbers { get; set; }

        public List<string> Investments { get; set; }
    }
}
