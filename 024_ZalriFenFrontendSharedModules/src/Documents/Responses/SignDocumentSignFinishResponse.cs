/*
 * Result of finishing a document signature, with an AuthenticationVerifyAction result code, PIN
 * info and a message but no document.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;

namespace ZalriFen.Frontend.Shared.Modules.Documents.Responses
{
    public class SignDocumentSignFinishResponse : ResponseBase<AuthenticationVerifyAction>
    {
        public MobilePkiPinInfoModel PinInfo { get; set; }

        public MessageModel Message { get; set; }
    }
}
