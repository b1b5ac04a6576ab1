/*
 * Response for setting up a recurring transfer. It holds an enabled flag, lists of debit and
 * credit bank accounts and of beneficiaries, whether other beneficiaries are allowed, a start date
 * window and a message.
 */
using System;
using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Responses
{
    public class StartRecurringTransferResponse : ResponseBase<GeneralResultCode>
    {
        public bool IsRecurringTransferEnabled { get; set; }
        public List<BankAccountModel> DebitBankAccounts { get; set; }
        public List<BankAccountModel> CreditBankAccounts { get; set; }
        public List<BeneficiaryModel> Beneficiaries { get; set; }
        public bool AllowRecurringTransferToOtherBeneficiary { get; set; }
        /// <summary>
        /// StartDateMin and StartDateMax are non-nullable, so if unset they read as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime StartDateMin { get; set; }
        public DateTime StartDateMax { get; set; }
        public MessageModel Message { get; set; }
    }
}
