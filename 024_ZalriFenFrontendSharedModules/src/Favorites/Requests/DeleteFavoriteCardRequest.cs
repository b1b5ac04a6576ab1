/*
 * Names, by Pan, the card to remove from favorites.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Favorites.Requests
{
    public class DeleteFavoriteCardRequest : RequestBase
    {
        public string Pan { get; set; }
    }
}
