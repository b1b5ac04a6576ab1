/*
 * Start-up data for mobile payments: a StartMobilePaymentResult code, the card and bank-account
 * lists, the initiate-config model that goes with initiating a payment, and a message model.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums.Results;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Models;
using System.Collections.Generic;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses
{
    public class StartMobilePaymentResponse : ResponseBase<StartMobilePaymentResult>
    {
        public List<MobilePaymentCardModel> Cards { get; set; }
        public List<MobilePaymentBankAccountModel> BankAccounts { get; set; }
        public InitiateConfigModel InitiateConfig { get; set; }
        public MessageModel Message { get; set; }
    }
}
