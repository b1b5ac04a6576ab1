/*
 * Returns credit card statement entries, a separate overall CreditCardStatementStatus value and a
 * message, with a GeneralResultCode result.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class GetCreditCardStatementsResponse : ResponseBase<GeneralResultCode> {

    public CreditCardStatementStatus Status { get; set; }
    public List<CreditCardStatementInfoModel> Infos { get; set; }
    public MessageModel Message { get; set; }

  }
}
