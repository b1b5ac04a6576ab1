/*
 * Names, by HashedId, the investment to remove from favorites.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Favorites.Requests
{
    public class DeleteFavoriteInvestmentRequest : RequestBase
    {
        public string HashedId { get; set; }
    }
}
