/*
 * Holds a bank switch application: the switch type, both account numbers, the other account
 * holder's first and last name, four yes/no choices and a preferred transfer date. The same model
 * goes into both the validation request and the signing start request.
 */
using System;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Enums;

namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Models
{
    public class BankSwitchApplicationModel
    {
        public BankSwitchAccountType BankSwitchAccountType { get; set; }
        public string SelvezoBankAccountNumber { get; set; }
        public string OtherBankAccountNumber { get; set; }
        public string OtherBankAccountHolderFirstName { get; set; }
        public string OtherBankAccountHolderLastName { get; set; }
        public bool OtherBankCloseAccount { get; set; }
        public bool TakeOverPaymentOrders { get; set; }
        public bool InformCreditorsDirectDebit { get; set; }
        public bool InformPayersIncomingRecurringTransfers { get; set; }
        public DateTime PreferredTransferDate { get; set; }
    }
}
