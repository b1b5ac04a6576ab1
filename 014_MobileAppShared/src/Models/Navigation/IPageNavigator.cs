using System.Threading.Tasks;

namespace MobileApp.Shared.Models.Navigation
{
    /// <summary>
    /// Navigates to a page, carrying query parameters. Parameters have to be added before Navigate
    /// is called to reach the target page.
    /// </summary>
    public interface IPageNavigator
    {
        /// <summary>
        /// Adds the parameter passed via query,
        /// </summary>
        void AddParameter(string key, object value);

        /// <summary>
        /// Navigates to interaction's page.
        /// </summary>
        Task Navigate(bool isAnimated = true);
    }
}
