/*
 * Response on the non-generic ResponseBase, adding only a MessageModel.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses
{
    public class RequestRenewCreditCardValidateResponse : ResponseBase
    {
        public MessageModel Message { get; set; }
    }
}
