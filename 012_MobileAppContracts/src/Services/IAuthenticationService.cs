using System.Threading.Tasks;
using MobileApp.Contracts.Models;

namespace MobileApp.Contracts.Services
{
    /// <summary>
    /// Authentication for the app layer, wrapping the repository's login calls.
    /// </summary>
    public interface IAuthenticationService
    {
        Task<bool> LoginUser(string username, string password);
        void LogoutUser();
        /// <param name="appLaunching">Is the app launching. If so create login user.</param>
        Task<bool> IsLoggedIn(bool appLaunching = false);
        Task<IUser> Me();
    }
}
