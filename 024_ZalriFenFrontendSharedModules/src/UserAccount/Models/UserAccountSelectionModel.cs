using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Enums;

namespace ZalriFen.Frontend.Shared.Modules.UserAccount.Models
{
    /// <summary>
    /// One entry in the account switcher list.
    /// </summary>
    public class UserAccountSelectionModel : IListItem
    {
        /// <summary>
        /// Account number of user account
        /// </summary>
        public string UserAccountNumber { get; set; }

        /// <summary>
        /// Name of user account
        /// </summary>
        public string UserAccountName { get; set; }

        /// <summary>
        /// Internal description of user account
        /// </summary>
        public string UserAccountDescription { get; set; }

        /// <summary>
        /// Readable type of user account
        /// </summary>
        public UserAccountType? UserAccountType { get; set; }

        /// <summary>
        /// Readable type of user account
        /// </summary>
        public string UserAccountTypeDisplay { get; set; }

        /// <summary>
        /// Profile picture of user account as byte array
        /// </summary>
        public byte[] ProfilePictureByteArray { get; set; }

        /// <summary>
        /// Hash value of the user account profile picture. This can be used as an identifier for the cache key.
        /// </summary>
        public string ProfilePictureHash { get; set; }

        /// <summary>
        /// Is this the main user account, opposed to a company or asboc user account?
        /// </summary>
        public bool IsMainUserAccount { get; set; }
    }
}
