/*
 * Selection response with a SelectAbonnementResult result code and a message.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Responses
{
    public class SelectAbonnementResponse : ResponseBase<SelectAbonnementResult>
    {
        public MessageModel Message { get; set; }
    }
}
