/*
 * Three start/finish request pairs named for creating, deleting and modifying a recurring transfer
 * under a signature. Every finish request carries the same two fields: a signature string and the
 * authentication method. The create and modify start requests carry a ValidationId, the same field
 * name that ValidateRecurringTransferResponse returns. The delete start request names the transfer
 * by bank account number and hashed id instead. Every start request also sends a client-computed
 * challenge, installation file info marked Required, and a biometric availability flag.
 */
using System;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;
using System.ComponentModel.DataAnnotations;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Requests
{
    public class CreateRecurringTransferSignFinishRequest : RequestBase
    {
        public string Signature { get; set; }
        public AuthenticationMethod AuthenticationMethod { get; set; }
    }

    public class CreateRecurringTransferSignStartRequest : RequestBase
    {
        public string ValidationId { get; set; }
        public string ClientCalculatedChallenge { get; set; }

        /// <summary>
        /// Required only takes effect where DataAnnotations validation runs. The tuple pairs a
        /// string with a byte array.
        /// </summary>
        [Required]
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }
        public bool BiometricAuthenticationAvailable { get; set; }
    }

    public class DeleteRecurringTransferSignFinishRequest : RequestBase
    {
        public string Signature { get; set; }
        public AuthenticationMethod AuthenticationMethod { get; set; }
    }

    public class DeleteRecurringTransferSignStartRequest : RequestBase
    {
        public string BankAccountNumber { get; set; }
        public string HashedId { get; set; }
        public string ClientCalculatedChallenge { get; set; }

        [Required]
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }
        public bool BiometricAuthenticationAvailable { get; set; }
    }

    public class ModifyRecurringTransferSignFinishRequest : RequestBase
    {
        public string Signature { get; set; }
        public AuthenticationMethod AuthenticationMethod { get; set; }
    }

    public class ModifyRecurringTransferSignStartRequest : RequestBase
    {
        public string ValidationId { get; set; }
        public string ClientCalculatedChallenge { get; set; }

        [Required]
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }
        public bool BiometricAuthenticationAvailable { get; set; }
    }
}
