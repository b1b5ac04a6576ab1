/*
 * Ends debit card PIN request signing with an AuthenticationVerifyAction result, PIN info and a
 * message, the same shape as the other debit sign-finish responses.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class RequestPinDebetCardSignFinishResponse : ResponseBase<AuthenticationVerifyAction> {

    public MobilePkiPinInfoModel PinInfo { get; set; }
    public MessageModel Message { get; set; }
  }
}
