/*
 * Starting step of signing a document: the document id, a client-side challenge, the Required
 * installation file pair and whether biometric authentication is available.
 */
using System;
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Documents.Requests
{
    public class SignDocumentSignStartRequest : RequestBase
    {
        public string HashedId { get; set; }

        public string ClientCalculatedChallenge { get; set; }

        [Required]
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }

        public bool BiometricAuthenticationAvailable { get; set; }
    }
}
