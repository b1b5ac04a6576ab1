/*
 * Declares nothing itself; all its members come from ResponseWithMessageBase<GeneralResultCode>.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class RequestNewDebitCardResponse : ResponseWithMessageBase<GeneralResultCode> {

  }
}
