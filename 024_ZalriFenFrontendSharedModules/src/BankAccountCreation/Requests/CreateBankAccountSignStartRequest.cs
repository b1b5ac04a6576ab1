using System;
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Enums;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Requests
{
    /// <summary>
    /// Starts signing a new account of the given type.
    /// </summary>
    public class CreateBankAccountSignStartRequest : RequestBase
    {
        [Required]
        public BankAccountCreationType Type { get; set; }

        /// <summary>
        /// Pre-calculated challenge (for PKI authentication)
        /// </summary>
        [Required]
        public string ClientCalculatedChallenge { get; set; }

        /// <summary>
        /// Indicates whether biometric authentication is available on the client device (for PKI authentication)
        /// </summary>
        public bool BiometricAuthenticationAvailable { get; set; }

        /// <summary>
        /// File name and content pair; marked required like the challenge.
        /// </summary>
        [Required]
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }
    }
}
