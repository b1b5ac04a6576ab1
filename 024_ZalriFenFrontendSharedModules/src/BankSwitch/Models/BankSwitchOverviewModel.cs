/*
 * Describes one existing bank switch for a list: its type and status, the full Selvezo account as
 * a BankAccountModel, the other bank's account number with a list of holders, the four yes/no
 * choices, the preferred date and a response code. Unlike the application model, it holds many
 * holders rather than one first and last name.
 */
using System;
using System.Collections.Generic;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Enums;

namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Models
{
    public class BankSwitchOverviewModel : IListItem
    {
        public BankSwitchAccountType BankSwitchAccountType { get; set; }
        public BankSwitchStatus BankSwitchStatus { get; set; }

        public BankAccountModel SelvezoBankAccount { get; set; }

        public string OtherBankAccountNumber { get; set; }
        public List<BankSwitchAccountHolderModel> OtherBankAccountHolders { get; set; }
        public bool OtherBankCloseAccount { get; set; }
        public bool TakeOverPaymentOrders { get; set; }
        public bool InformCreditorsDirectDebit { get; set; }
        public bool InformPayersIncomingRecurringTransfers { get; set; }

        public DateTime PreferredTransferDate { get; set; }

        public BankSwitchResponseCode ResponseCode { get; set; }
    }
}
