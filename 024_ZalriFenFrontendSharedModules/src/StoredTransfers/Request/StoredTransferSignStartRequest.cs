/*
 * Start step of stored-transfer signing. The transfer HashedIds, a client-calculated challenge and
 * the installation file info, a pair of a string and bytes, are all marked Required. Biometric
 * availability, an optional UCR challenge and a selected PAN travel alongside, and
 * StoredTransferSignStartResponse answers this request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Request
{
    public class StoredTransferSignStartRequest : RequestBase
    {
        [Required]
        public List<string> HashedIds { get; set; }

        [Required]
        public string ClientCalculatedChallenge { get; set; }

        [Required]
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }

        public bool BiometricAuthenticationAvailable { get; set; }

        public string ClientCalculatedChallengeUcr { get; set; }
        public string SelectedPanUcrSigning { get; set; }
    }
}
