/*
 * Request carrying only a CreditCardInfoModel, the same card object the statement PDF request
 * includes.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class GetCreditCardStatementsRequest : RequestBase
    {
        public CreditCardInfoModel CreditCardInfo { get; set; }
    }
}
