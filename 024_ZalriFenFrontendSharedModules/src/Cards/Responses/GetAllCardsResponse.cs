/*
 * Holds the result of loading the card list with a GeneralResultCode result: the cards, separate
 * debit and credit request flags, a card-stop phone number, a favorite payment card and a message.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class GetAllCardsResponse : ResponseBase<GeneralResultCode> {

    public List<CardInfoModel> Cards { get; set; }
    public bool CanRequestDebitCard { get; set; }
    public bool CanRequestCreditCard { get; set; }
    public string PhoneNumberCardStop { get; set; }

    /// <summary>
    /// Gets or sets the favorite payment card.
    /// </summary>
    public CardInfoModel FavoritePaymentCard { get; set; }
    public MessageModel Message { get; set; }
  }
}
