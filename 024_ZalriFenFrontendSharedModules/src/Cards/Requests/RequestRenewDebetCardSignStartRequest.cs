/*
 * Start step for a debit renewal that combines the credit renewal fields (card number,
 * CardRenewalReason, CardRenewalWithRisk) with the debit signing inputs (client-calculated
 * challenge, biometric flag, installation file info). The Required attribute on
 * InstallationFileInfo takes effect only where a DataAnnotations validator runs.
 */
using System;
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class RequestRenewDebetCardSignStartRequest : RequestBase
    {
        public string CardNumber { get; set; }
        public CardRenewalReason CardRenewalReason { get; set; }
        public bool CardRenewalWithRisk { get; set; }
        public string ClientCalculatedChallenge { get; set; }
        public bool BiometricAuthenticationAvailable { get; set; }
        [Required]
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }
    }
}
