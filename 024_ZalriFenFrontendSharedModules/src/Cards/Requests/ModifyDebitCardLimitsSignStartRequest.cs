/*
 * Start step of a debit limit change: names the card by Pan and PanSequenceNumber, picks a
 * DebitCardLimit by LimitsId and sends a client-calculated challenge and a biometric flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class ModifyDebitCardLimitsSignStartRequest : RequestBase
    {
        #region Properties
        public string Pan { get; set; }
        public int PanSequenceNumber { get; set; }
        public DebitCardLimit LimitsId { get; set; }
        public string ClientCalculatedChallenge { get; set; }
        public bool BiometricAuthenticationAvailable { get; set; }
        /// <summary>
        /// The attribute takes effect only where a DataAnnotations validator checks this object;
        /// the Tuple pairs a string with a byte array.
        /// </summary>
        [Required]
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }
        #endregion
    }
}
