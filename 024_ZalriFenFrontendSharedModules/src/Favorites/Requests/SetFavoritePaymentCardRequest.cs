/*
 * Names, by HashedId, the card to set as the favorite payment card.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Favorites.Requests
{
    public class SetFavoritePaymentCardRequest : RequestBase
    {
        public string HashedId { get; set; }
    }
}
