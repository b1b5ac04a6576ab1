/*
 * Request for cards that carries one CardsFilterModel holding the optional criteria.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class GetAllCardsRequest : RequestBase
    {
        public CardsFilterModel CardsFilter { get; set; }
    }
}
