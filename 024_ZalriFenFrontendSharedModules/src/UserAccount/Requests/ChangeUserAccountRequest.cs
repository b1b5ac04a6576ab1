using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.UserAccount.Requests
{
    /// <summary>
    /// Send a UserAccountNumber taken from GetUserAccountsResponse.AvailableUserAccounts.
    /// </summary>
    public class ChangeUserAccountRequest : RequestBase
    {
        /// <summary>
        /// Account number of user account we need to select
        /// </summary>
        public string UserAccountNumber { get; set; }
    }
}
