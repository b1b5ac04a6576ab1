/*
 * Returns a list of credit card expense entries and a message, with a GeneralResultCode result.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class GetCreditCardExpensesResponse : ResponseBase<GeneralResultCode> {

    public List<CreditCardExpensesInfoModel> ExpensesInfo { get; set; }
    public MessageModel Message { get; set; }
  }
}
