/*
 * Request carrying an account number, a CreditCardExpensesFilterModel and a full
 * CreditCardInfoModel, which already has its own CardBankAccountNumber.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class GetCreditCardBalanceAndTransactionRequest : RequestBase
    {
        public string CardBankAccountNumber { get; set; }
        public CreditCardExpensesFilterModel Filter { get; set; }
        public CreditCardInfoModel CreditCardInfo { get; set; }
    }
}
