/*
 * Bank account data for mobile payments. Balance is nullable here, unlike
 * InvestmentBankAccountInfoModel.Balance, so it can be absent rather than 0.
 */
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Models
{
    public class MobilePaymentBankAccountModel
    {
        public BankAccountCategory Category { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankAccountName { get; set; }
        public string BankAccountTypeDescription { get; set; }
        public string BankAccountUserDescription { get; set; }
        public decimal? Balance { get; set; }
    }
}
