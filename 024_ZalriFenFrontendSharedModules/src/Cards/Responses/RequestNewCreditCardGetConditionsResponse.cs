/*
 * Returns the conditions for a new credit card as ConditionModel entries from the
 * BankAccountCreation models, plus a message.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class RequestNewCreditCardGetConditionsResponse : ResponseBase {

    public List<ConditionModel> Conditions { get; set; }

    public MessageModel Message { get; set; }
  }
}
