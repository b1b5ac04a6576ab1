/*
 * Three flags that choose which favorite groups to fetch; each flag is false unless it is set.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Favorites.Requests
{
    public class GetAllFavoritesRequest : RequestBase
    {
        public bool GetFavoriteBankAccounts { get; set; }

        public bool GetFavoriteCards { get; set; }

        public bool GetFavoriteInvestments { get; set; }
    }
}
