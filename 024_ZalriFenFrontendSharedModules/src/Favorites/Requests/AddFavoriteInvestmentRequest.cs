/*
 * Names, by HashedId, the investment to add to favorites.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Favorites.Requests
{
    public class AddFavoriteInvestmentRequest : RequestBase
    {
        public string HashedId { get; set; }
    }
}
