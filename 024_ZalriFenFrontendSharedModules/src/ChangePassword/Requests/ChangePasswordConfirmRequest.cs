using System;
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.ChangePassword.Requests {

    /// <summary>
    /// Final password change step; carries the signature and the newly encrypted private key, with
    /// the Salt and Iv needed to decrypt it.
    /// </summary>
    public class ChangePasswordConfirmRequest : RequestBase {

        /// <summary>
        /// Signature that was created from the challenge
        /// </summary>
        public string Signature { get; set; }
        /// <summary>
        /// Encrypted private key
        /// </summary>
        public string EncryptedPrivateKey { get; set; }
        /// <summary>
        /// Salt that was used in the de/encryption of the private key
        /// </summary>
        public string Salt { get; set; }
        /// <summary>
        /// Initialization vector needed for AES
        /// </summary>
        public string Iv { get; set; }

        /// <summary>
        /// Installation file info (file name and content)
        /// </summary>
        [Required]
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }
    }
}
