using System.Threading.Tasks;

namespace MobileApp.Shared.Processors
{
    /// <summary>
    /// Handles logging out the user.
    /// </summary>
    public interface ILogoutProcessor
    {
        /// <summary>
        /// Logs out the user.
        /// </summary>
        /// <param name="navigate">Whether to navigate to the start page after logging out or not.</param>
        /// <param name="message">An optional message to show.</param>
        Task Logout(bool navigate = true, string message = null);

        /// <summary>
        /// Resets the session of the logged in user.
        /// </summary>
        void ResetSession();
    }
}
