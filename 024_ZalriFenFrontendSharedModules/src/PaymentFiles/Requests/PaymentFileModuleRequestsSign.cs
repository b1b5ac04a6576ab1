/*
 * Two requests named for the start and finish of signing payment files. The start request names
 * the files by hashed id and sends a client-computed challenge, installation file info and a
 * biometric flag. The finish request returns a signature and the authentication method used.
 */
using System;
using System.Collections.Generic;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;
using System.ComponentModel.DataAnnotations;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests
{
    public class SignPaymentFilesSignFinishRequest : RequestBase
    {
        public string Signature { get; set; }
        public AuthenticationMethod AuthenticationMethod { get; set; }
    }

    public class SignPaymentFilesSignStartRequest : RequestBase
    {
        public List<string> HashedIds { get; set; }
        public string ClientCalculatedChallenge { get; set; }

        /// <summary>
        /// Required is a DataAnnotations attribute, so it only takes effect where validation runs.
        /// The tuple pairs a string with a byte array.
        /// </summary>
        [Required]
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }
        public bool BiometricAuthenticationAvailable { get; set; }
    }
}
