using System.Threading.Tasks;
using MobileApp.Contracts.Models;

namespace MobileApp.Contracts.Repositories
{
    /// <summary>
    /// Handles login against the token service, the current user's details and cached identity.
    /// </summary>
    public interface IAuthenticationRepository
    {
        /// <summary>
        /// Authenticating and retrieving a UAA Token
        /// </summary>
        Task<bool> LoginUser(string username, string password);

        /// <summary>
        /// Retrieves user details using UAA Token
        /// </summary>
        /// <returns>User Details</returns>
        Task<IUser> Me();
        /// <summary>
        /// Clears the login session.
        /// </summary>
        void LogoutUser();
        /// <summary>
        /// Resolves to true while a user session exists.
        /// </summary>
        Task<bool> IsLoggedIn();

        /// <summary>
        /// Store the details of the user's identity in the cache, if valid. Should be run asynchronously.
        /// This method should accept the task completing without updating the user identity in the cache if the 
        /// user is not valid, or is not fully authorised.
        /// </summary>
        /// <returns>Nothing.</returns>
        Task CacheUserDetails();
    }
}
