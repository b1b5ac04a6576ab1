/*
 * Ends new debit card signing with an AuthenticationVerifyAction result, PIN info, a message and
 * the confirmation page type. It mirrors the debit limit sign-finish response plus that page type,
 * which the credit card version adds on top of SignFinishResponseBase.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Communication.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class RequestNewDebetCardSignFinishResponse : ResponseBase<AuthenticationVerifyAction> {

    public MobilePkiPinInfoModel PinInfo { get; set; }
    public MessageModel Message { get; set; }
    public CardRequestConfirmationPageType ConfirmationPageType { get; set; }
  }
}
