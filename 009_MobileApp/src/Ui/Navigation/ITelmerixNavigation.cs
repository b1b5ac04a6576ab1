using Microsoft.Maui.Controls;

namespace MobileApp.Ui.Navigation
{
    /// <summary>
    /// Navigation which could be update from outside (TabMenu)
    /// </summary>
    public interface ITelmerixNavigation
    {
        /// <summary>
        /// Tab menus swap this so pushes go to the active tab's stack.
        /// </summary>
        INavigation CurrentNavigation { get; }
    }
}
