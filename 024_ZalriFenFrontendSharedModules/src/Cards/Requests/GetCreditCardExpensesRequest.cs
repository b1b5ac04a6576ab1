/*
 * Request pairing a CreditCardExpensesFilterModel with a CreditCardInfoModel, without the separate
 * account number of the balance request.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class GetCreditCardExpensesRequest : RequestBase
    {
        public CreditCardExpensesFilterModel Filter { get; set; }
        public CreditCardInfoModel CreditCardInfo { get; set; }
    }
}
