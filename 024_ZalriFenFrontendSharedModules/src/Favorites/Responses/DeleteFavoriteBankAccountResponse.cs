/*
 * Answer to removing a favorite bank account: a result code and a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Favorites.Responses
{
    public class DeleteFavoriteBankAccountResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
