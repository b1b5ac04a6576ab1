using System;
using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Enums;
using ZalriFen.Frontend.Shared.Modules.Transfers.Enums;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models
{
    /// <summary>
    /// A transfer saved on the server to be signed, executed or kept in history.
    /// </summary>
    public class StoredTransferModel
    {
        public string HashedId { get; set; }

        public StoredTransferStatus Status { get; set; }

        public TransferType Type { get; set; }

        /// <summary>
        /// DateStatus is when the transfer reached Status; DateCreation is when it was made.
        /// </summary>
        public DateTime DateStatus { get; set; }

        public DateTime DateCreation { get; set; }

        public decimal Amount { get; set; }

        public string Currency { get; set; }

        public string Statement { get; set; }

        public DateTime ExecutionDate { get; set; }

        public StoredTransferBankAccountModel BankAccountDebit { get; set; }

        public StoredTransferBankAccountModel BankAccountCredit { get; set; }

        /// <summary>
        /// Channel where the transfer was created; signing rights are checked when it was not made
        /// online.
        /// </summary>
        public StoredTransferOrigin Origin { get; set; }

        /// <summary>
        /// Pokiaľ nie je platba vytvorená online, frontend si po prebratí prenosu informuje užívateľa,
        /// či môže prenos aj signovať. Ak nie je oprávnený, tak sa mu nezobrazí button na signovanie.
        /// </summary>
        public bool IsSigningAllowed { get; set; }

        /// <summary>
        /// Ak je prenos na vlastný úcet.
        /// </summary>
        public bool IsTransferToOwnBankAccount { get; set; }

        /// <summary>
        /// Signatures already given, each with its signer, time and channel.
        /// </summary>
        public List<StoredTransferSignatureModel> Signatures { get; set; }

        /// <summary>
        /// Overall signing state, separate from Status.
        /// </summary>
        public StoredTransferSigningStatus SigningStatus { get; set; }

        public BeneficiaryVerificationModel BeneficiaryVerificationInfo { get; set; }
    }
}
