/*
 * Sign-finish data that adds lists of cards and bank accounts, both null until assigned.
 */
using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Communication.Response;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Models
{
    public class ShowBalanceSignFinishInfo : SignFinishInfoBase
    {
        public List<MobilePaymentCardModel> Cards { get; set; }
        public List<MobilePaymentBankAccountModel> BankAccounts { get; set; }
    }
}
