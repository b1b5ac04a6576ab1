using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Models;

namespace ZalriFen.Frontend.Shared.Modules.UserAccount.Responses
{
    /// <summary>
    /// Lists the user accounts the current user can switch between.
    /// </summary>
    public class GetUserAccountsResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// Defaults to valid so a response that never sets it does not flag the installation as
        /// invalid.
        /// </summary>
        public GetUserAccountsResponse()
        {
            // Only a server-side failed check should turn this false.
            IsMobileInstallationValid = true;
        }

        /// <summary>
        /// Property to check if all mobile installation checks passed on the server
        /// </summary>
        public bool IsMobileInstallationValid { get; set; }

        /// <summary>
        /// Returned messages
        /// </summary>
        public MessageModel Message { get; set; }

        /// <summary>
        /// Account number of current selected user account
        /// </summary>
        public string CurrentUserAccountNumber { get; set; }

        /// <summary>
        /// List of available user accounts for the current user.
        /// </summary>
        public List<UserAccountSelectionModel> AvailableUserAccounts { get; set; }
    }
}
