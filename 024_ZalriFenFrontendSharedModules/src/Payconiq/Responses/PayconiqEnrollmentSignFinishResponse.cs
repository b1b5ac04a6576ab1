/*
 * Finishing signing reply whose result code is an AuthenticationVerifyAction, carrying an
 * authorization code, PIN info for the user and a message.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;

namespace ZalriFen.Frontend.Shared.Modules.Payconiq.Responses
{
    public class PayconiqEnrollmentSignFinishResponse : ResponseBase<AuthenticationVerifyAction>
    {
        public string AuthorizationCode { get; set; }
        public MobilePkiPinInfoModel PinInfo { get; set; }
        public MessageModel Message { get; set; }
    }
}
