/*
 * Sign finish response whose result is an AuthenticationVerifyAction such as Retry or
 * LogoutAndBlock. It also holds PIN attempt counters, a message, and two abstract slots that only
 * concrete subclasses can fill.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Communication.Response.SignParameters;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;

namespace ZalriFen.Frontend.Shared.Communication.Response
{
    public class ScaSignFinishResponseBase : ResponseBase<AuthenticationVerifyAction>
    {
        public MobilePkiPinInfoModel PinInfo { get; set; }
        public MessageModel Message { get; set; }

        public SignFinishResponseParametersBase SignFinishResponseParameters { get; set; }
        public SignFinishInfoBase SignFinishInfo { get; set; }
    }
}
