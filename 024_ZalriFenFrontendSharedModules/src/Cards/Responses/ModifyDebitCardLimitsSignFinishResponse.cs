/*
 * Ends debit card limit signing. Unlike the credit card sign-finish responses, it derives directly
 * from ResponseBase<AuthenticationVerifyAction> and carries PIN info and a message.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Communication.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class ModifyDebitCardLimitsSignFinishResponse : ResponseBase<AuthenticationVerifyAction> {

    public MobilePkiPinInfoModel PinInfo { get; set; }
    public MessageModel Message { get; set; }
  }
}
