using System;
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.XS2A.Requests
{
    /// <summary>
    /// Starts PIS consent signing; InstallationFileInfo is marked Required, so validation rejects a
    /// request without it.
    /// </summary>
    public class PisSignStartRequest : RequestBase
    {
        /// <summary>
        /// Id received by PSU
        /// </summary>
        public string XS2AIdentifier { get; set; }

        /// <summary>
        /// Compared by the server with its own challenge in the challenge response flow.
        /// </summary>
        public string ClientCalculatedChallenge { get; set; }

        /// <summary>
        /// Tells the server biometric authentication can be offered.
        /// </summary>
        public bool BiometricAuthenticationAvailable { get; set; }

        /// <summary>
        /// Tuple of installation file metadata hash value and content
        /// </summary>
        [Required]
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }
    }
}
