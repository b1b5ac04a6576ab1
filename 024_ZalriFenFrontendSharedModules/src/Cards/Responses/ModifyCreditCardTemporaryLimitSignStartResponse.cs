/*
 * Adds no members; starting the temporary limit signing uses SignStartResponseBase unchanged.
 */
using ZalriFen.Frontend.Shared.Communication.Response;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class ModifyCreditCardTemporaryLimitSignStartResponse : SignStartResponseBase {

  }
}
