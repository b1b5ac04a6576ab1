/*
 * Answer to reordering favorites: a general result code and a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Favorites.Responses
{
    public class ModifyFavoritesOrderResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
