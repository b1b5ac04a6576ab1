namespace MobileApp.Ui.Navigation
{
    /// <summary>
    /// FOR APPLICATION MENU TAB ONLY!!!
    /// When a view is used within an application menu tab, you have to implement this interface to have it working properly.
    /// </summary>
    public interface ITabContentView
    {
        /// <summary>
        /// Title shown in the page header while this tab is active.
        /// </summary>
        string TabElementPageTitle();

        /// <summary>
        /// Directive by TabMenu to tell tab view that it is now hidden
        /// </summary>
        void TabElementHidden();

        /// <summary>
        /// Directive by TabMenu to tell tab view that it is now visible
        /// </summary>
        void TabElementVisible();

        /// <summary>
        /// Called when the tab shows again after a child page was popped, not on a plain tab
        /// switch.
        /// </summary>
        void TabElementVisibleAfterChildPop();

        /// <summary>
        /// Add custom tool bar item
        /// </summary>
        void TabElementAddNecessaryToolBarItem();

        /// <summary>
        /// directive by TabMenu to check what should be done when navigating back on the page
        /// true: handled by the page
        /// false: Pop It to go back to previous page
        /// </summary>
        bool BackButtonPressed();
    }
}
