/*
 * Start response of stored-transfer signing that answers StoredTransferSignStartRequest. It
 * returns the challenge for the signature app and the installation file result, both marked
 * Required. It also carries the PKI modus, PIN info, UCR display data with its support flag, the
 * daily limit, and SCA signing hints.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response
{
    public class StoredTransferSignStartResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// Sets IsMobileInstallationValid to true by default, so a response built without touching
        /// it reports a valid installation. To report an invalid one, the code must set it to false
        /// explicitly.
        /// </summary>
        public StoredTransferSignStartResponse()
            : base()
        {
            this.IsMobileInstallationValid = true;
        }

        [Required]
        public string ChallengeRequestSignatureApp { get; set; }

        [Required]
        public InstallationFileResult InstallationFileResult { get; set; }

        public bool IsMobileInstallationValid { get; set; }

        public MessageModel Message { get; set; }

        public AuthenticationModus AuthenticationModusPki { get; set; }

        public MessageModel AuthenticationMessage { get; set; }

        public MobilePkiPinInfoModel PinInfo { get; set; }

        public MobileUcrTicketDisplayModel UcrDisplay { get; set; }

        public bool IsUcrSupported { get; set; }

        public decimal DailyLimit { get; set; }

        public bool IsScaSigningNeeded { get; set; }

        /// <summary>
        /// The flag and the message are separate properties, so nothing here ties showing the
        /// message to the message being set.
        /// </summary>
        public bool ShowScaSigningMessage { get; set; }
        public MessageModel ScaSigningMessage { get; set; }
    }
}
