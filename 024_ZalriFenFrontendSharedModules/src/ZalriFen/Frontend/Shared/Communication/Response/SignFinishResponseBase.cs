/*
 * Sign finish response with an AuthenticationVerifyAction result, PIN attempt counters and a
 * message, without the parameter slots of ScaSignFinishResponseBase.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;

namespace ZalriFen.Frontend.Shared.Communication.Response
{
    public class SignFinishResponseBase : ResponseBase<AuthenticationVerifyAction>
    {
        public MobilePkiPinInfoModel PinInfo { get; set; }
        public MessageModel Message { get; set; }
    }
}
