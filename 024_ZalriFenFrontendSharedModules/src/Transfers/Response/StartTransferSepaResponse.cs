using System;
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;

namespace ZalriFen.Frontend.Shared.Modules.Transfers.Response
{
    /// <summary>
    /// Data for the SEPA transfer form: debit and credit accounts, saved beneficiaries and the
    /// allowed execution date range.
    /// </summary>
    public class StartTransferSepaResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// Available bankaccounts
        /// </summary>
        public List<BankAccountModel> BankAccountsDebit { get; set; }
        /// <summary>
        /// Own accounts that can receive money.
        /// </summary>
        public List<BankAccountModel> BankAccountsCredit { get; set; }

        /// <summary>
        /// Available beneficiaries
        /// </summary>
        public List<BeneficiaryModel> Beneficiaries { get; set; }

        /// <summary>
        /// Min day of execution date
        /// </summary>
        public DateTime ExecutionDateMin { get; set; }

        /// <summary>
        /// Max day of execution date
        /// </summary>
        public DateTime ExecutionDateMax { get; set; }

        /// <summary>
        /// Is it possible to enter Sct transfer custom?
        /// </summary>
        public bool IsCustomBeneficiaryEntryAllowed { get; set; }

        /// <summary>
        /// Are Sct payments unavailable?
        /// </summary>
        public bool IsSctPaymentsUnavailable { get; set; }

        /// <summary>
        /// Is InstantPayment available for this bank account?
        /// </summary>
        public bool IsInstantPaymentUnavailable { get; set; }

        /// <summary>
        /// Is InstantPayment enabled in the profile?
        /// </summary>
        public bool IsInstantPaymentEnabledInProfile { get; set; }

        /// <summary>
        /// Is an instant payment even possible right now?
        /// </summary>
        public bool? IsInstantPaymentPossible { get; set; }

        /// <summary>
        /// Message to show the user when opening the form.
        /// </summary>
        public MessageModel Message { get; set; }
    }
}
