/*
 * Start step for a new debit card: account number, client-calculated challenge, biometric flag and
 * the required string and byte-array installation file tuple, as in the other debit start
 * requests.
 */
using System;
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class RequestNewDebetCardSignStartRequest : RequestBase
    {
        public string BankAccountNumber { get; set; }
        public string ClientCalculatedChallenge { get; set; }
        public bool BiometricAuthenticationAvailable { get; set; }
        [Required]
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }
    }
}
