using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;

namespace ZalriFen.Frontend.Shared.Modules.UserAccount.Responses
{
    /// <summary>
    /// Result of switching to another user account; flags and links must be refreshed from it
    /// because they depend on the selected account.
    /// </summary>
    public class ChangeUserAccountResponse : ResponseBase<ChangeUserAccountResult>
    {
        /// <summary>
        /// Returned messages
        /// </summary>
        public MessageModel Message { get; set; }

        /// <summary>
        /// Informs about the availability of the features within the current scope
        /// </summary>
        public FeatureFlagsModel FeatureFlags { get; set; }

        /// <summary>
        /// URLs for accessing to the specific pages of the website
        /// </summary>
        public WebsiteUrlsModel WebsiteUrls { get; set; }

        /// <summary>
        /// When true the client should block online transactions for this account.
        /// </summary>
        public bool IsOnlineTransactionsBlocked { get; set; }

        /// <summary>
        /// Kept for older clients; the same information is in FeatureFlags.
        /// </summary>
        [System.Obsolete("Use FeatureFlags")]
        public bool IsPaymentFilesEnabled { get; set; }

        [System.Obsolete ("Use FeatureFlags")]
        public bool IsBankSwitchEnabled { get; set; }

        [System.Obsolete("Use FeatureFlags")]
        public bool IsScaItsmeEnabled { get; set; }
    }
}
