/*
 * Returns only a message on top of the non-generic ResponseBase.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class RequestPinCreditCardValidateResponse : ResponseBase {
    public MessageModel Message { get; set; }
  }
}
