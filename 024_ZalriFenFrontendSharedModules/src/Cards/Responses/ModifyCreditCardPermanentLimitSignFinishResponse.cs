/*
 * Adds nothing to SignFinishResponseBase; finishing the permanent limit change relies entirely on
 * that base class.
 */
using ZalriFen.Frontend.Shared.Communication.Response;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses{
  public class ModifyCreditCardPermanentLimitSignFinishResponse : SignFinishResponseBase {

  }
}
