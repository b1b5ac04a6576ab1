/*
 * Start step for a debit pin request: card number, client-calculated challenge and biometric flag,
 * plus installation file info that a DataAnnotations validator treats as required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class RequestPinDebetCardSignStartRequest : RequestBase
    {
        #region Properties
        public string CardNumber { get; set; }
        public string ClientCalculatedChallenge { get; set; }
        public bool BiometricAuthenticationAvailable { get; set; }
        [Required]
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }
        #endregion
    }
}
