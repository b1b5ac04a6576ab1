using System.ComponentModel.DataAnnotations;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Response
{
    /// <summary>
    /// Start step for deleting an in-progress transaction; ChallengeRequestSignatureApp and
    /// InstallationFileResult are marked Required.
    /// </summary>
    public class DeleteTransactionInProgressSignStartResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// Defaults to valid so only a failed server-side check turns it false.
        /// </summary>
        public DeleteTransactionInProgressSignStartResponse()
        {
            // Set here so a response that never sets it does not flag the installation as invalid.
            IsMobileInstallationValid = true;
        }

        /// <summary>
        /// Require a second challenge to validate before authenticating via Vsign
        /// </summary>
        [Required]
        public string ChallengeRequestSignatureApp { get; set; }

        /// <summary>
        /// Installation file state returned for the installation info in the request.
        /// </summary>
        [Required]
        public InstallationFileResult InstallationFileResult { get; set; }

        /// <summary>
        /// Property to check if all mobile installation checks passed on the server
        /// </summary>
        public bool IsMobileInstallationValid { get; set; }

        /// <summary>
        /// Message to show the user about the start step.
        /// </summary>
        public MessageModel Message { get; set; }

        /// <summary>
        /// Used to display information about the pin code on the screen.
        /// </summary>
        public MobilePkiPinInfoModel PinInfo { get; set; }
        /// <summary>
        /// Which PKI authentication mode the client has to use.
        /// </summary>
        public AuthenticationModus AuthenticationModusPki { get; set; }
        /// <summary>
        /// Separate from Message; explains the authentication step.
        /// </summary>
        public MessageModel AuthenticationMessage { get; set; }
    }
}
