using System.Threading.Tasks;

namespace MobileApp.Ui.Navigation
{
    /// <summary>
    /// View hosted in a menu tab (TabMenu)
    /// </summary>
    public interface IMenuTabView
    {
        /// <summary>
        /// View must be totally closed
        /// </summary>
        Task DisposeView();
        /// <summary>
        /// View must be closed prior the app is closed
        /// </summary>
        Task DisposeViewAppClosed();
        /// <summary>
        /// View was visible again after app was in background
        /// </summary>
        public Task AppearedView();
    }
}
