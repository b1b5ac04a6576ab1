/*
 * Names, by Pan, the card to add to favorites.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Favorites.Requests
{
    public class AddFavoriteCardRequest : RequestBase
    {
        public string Pan { get; set; }
    }
}
