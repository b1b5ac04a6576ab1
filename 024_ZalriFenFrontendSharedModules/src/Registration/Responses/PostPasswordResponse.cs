/*
 * Response to posting a password: a confirmation code string, a flag for confirming in the
 * background, and a message, under a GeneralResultCode result.
 */
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Registration.Models;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Registration.Responses
{
    public class PostPasswordResponse : ResponseBase<GeneralResultCode>
    {
        public string ConfirmationCode { get; set; }
        public bool ConfirmInBackground { get; set; }
        public MessageModel Message { get; set; }
    }
}
