using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace MobileApp.Ui.Navigation
{
    /// <summary>
    /// List of handler to manage tabs in the scope of custom tab manager
    /// </summary>
    public interface INavigationTabsAccessor
    {
        /// <summary>
        /// Active view
        /// </summary>
        public View ActiveView();

        /// <summary>
        /// Content views
        /// </summary>
        public Dictionary<Grid, View> ContentViews();

        /// <summary>
        /// Set active view
        /// </summary>
        public void SetActiveView(View view);

        /// <summary>
        /// Set last active tab
        /// </summary>
        public void SetLastActiveTab(Grid tab);

        /// <summary>
        /// Show or hide Content View
        /// </summary>
        /// <param name="visible"></param>
        public void ShowHideContentView(bool visible);

        /// <summary>
        /// Change active tab after clicking on a new one
        /// </summary>
        /// <param name="newActiveTab"></param>
        /// <param name="activeTabHasChanged"></param>
        public void ChangeActiveTab(Grid newActiveTab, bool activeTabHasChanged);
    }
}
