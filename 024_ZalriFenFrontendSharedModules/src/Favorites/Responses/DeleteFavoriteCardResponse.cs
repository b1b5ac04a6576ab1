/*
 * Answer to removing a favorite card: a result code and a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Favorites.Responses
{
    public class DeleteFavoriteCardResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
