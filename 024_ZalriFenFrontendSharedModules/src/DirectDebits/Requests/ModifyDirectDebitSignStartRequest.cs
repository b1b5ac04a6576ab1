/*
 * Starting step of modifying a direct debit: names the account and debit, the kind of change and a
 * client-side challenge, adds the Required installation file pair and says whether biometric
 * authentication is available.
 */
using System;
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums;

namespace ZalriFen.Frontend.Shared.Modules.DirectDebits.Requests
{
    public class ModifyDirectDebitSignStartRequest : RequestBase
    {
        public string BankAccountNumber { get; set; }

        public string HashedId { get; set; }

        public ModifyDirectDebitType ModifyType { get; set; }

        public string ClientCalculatedChallenge { get; set; }

        [Required]
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }

        public bool BiometricAuthenticationAvailable { get; set; }
    }
}
