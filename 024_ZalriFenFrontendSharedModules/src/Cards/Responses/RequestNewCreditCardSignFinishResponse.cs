/*
 * Extends SignFinishResponseBase with one extra value: the CardRequestConfirmationPageType for the
 * completed new credit card request.
 */
using ZalriFen.Frontend.Shared.Communication.Response;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class RequestNewCreditCardSignFinishResponse : SignFinishResponseBase {

    public CardRequestConfirmationPageType ConfirmationPageType { get; set; }
  }
}
