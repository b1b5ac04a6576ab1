/*
 * Reports a login outcome with the user's ID and display name, a success flag and any error
 * messages.
 */
using System.Collections.Generic;

namespace MobileApp.BLL
{
    public class LoginResult
    {
        public string DisplayName { get; set; }
        public long UserId { get; set; }
        public bool IsSuccessfull { get; set; }
        public List<string> Errors { get; set; }
        /// <summary>
        /// Prefixes DisplayName with "Welcome ".
        /// </summary>
        public string DisplayText => $"Welcome {DisplayName}";
    }
}
