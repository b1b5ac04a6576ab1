using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.About
{
    /// <summary>
    /// Account, helpdesk and legal details shown on the about screen.
    /// </summary>
    public class GetAboutInfoResponse : ResponseBase<GeneralResultCode>
    {
        public string UserAccountNumber { get; set; }
        public string UserAccountName { get; set; }
        public string UserAccountUsername { get; set; }
        public string CardNumber { get; set; }
        public string InstallationNumber { get; set; }
        public bool IsTransferToBeneficiariesPossible { get; set; }
        public string HelpdeskInfo { get; set; }
        public string LegalStatement { get; set; }
        public string HelpdeskEmail { get; set; }
        /// <summary>
        /// Uri forms sit beside the display texts so that the label and the link target can differ.
        /// </summary>
        public string HelpdeskEmailUri { get; set; }
        public string HelpdeskTel { get; set; }
        public string HelpdeskTelUri { get; set; }
        public string Copyright { get; set; }
        public string CopyrightUri { get; set; }
        public string GeneralRegulationsUri { get; set; }
        public string MobileRegulationsUri { get; set; }
        public string PrivacyStatementUri { get; set; }

        public MessageModel Message { get; set; }
    }
}
