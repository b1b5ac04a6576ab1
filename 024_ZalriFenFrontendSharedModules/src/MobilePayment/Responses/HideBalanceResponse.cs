/*
 * Reply to hiding balances: a general result code, the card list, the bank-account list and a
 * message model.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Models;
using System.Collections.Generic;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses
{
    public class HideBalanceResponse : ResponseBase<GeneralResultCode>
    {
        public List<MobilePaymentCardModel> Cards { get; set; }
        public List<MobilePaymentBankAccountModel> BankAccounts { get; set; }
        public MessageModel Message { get; set; }
    }
}
