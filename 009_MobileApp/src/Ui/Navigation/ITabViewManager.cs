using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using MobileApp.Common.ApiContainer;
using MobileApp.Logic.Services;
using MobileApp.Ui.Navigation.EventViewModels;
using MobileApp.Ui.Pages;

namespace MobileApp.Ui.Navigation
{
    /// <summary>
    /// List of handler to manage tabs in the scope of custom tab manager
    /// </summary>
    public interface ITabViewManager
    {
        /// <summary>
        /// Build a basic banner
        /// </summary>
        public View BuildBannerView();

        /// <summary>
        /// Add views after global tab manager view generation
        /// </summary>
        /// <param name="fullViewLayout"></param>
        public void AddCustomViews(Grid fullViewLayout);

        /// <summary>
        /// After having all tabs added, inform the custom manager and let it init its view
        /// </summary>
        /// <param name="contentViews"></param>
        /// <returns><code="true">Done well</code>
        /// <code="false">An exception was caught</code></returns>
        public Task<bool> InitializeFirstView(Dictionary<Grid, View> contentViews);

        /// <summary>
        /// Returns true to leave this element out of the tab bar.
        /// </summary>
        public bool IgnoreTab(DataContentPageElement currentTabElement);

        /// <summary>
        /// Before adding in the tem the view element is added, call this method for custom Menu view
        /// </summary>
        /// <param name="currentTabElement"></param>
        /// <param name="bannerHeight"></param>
        /// <param name="tabGridHeight"></param>
        /// <param name="currentlyHidden"></param>
        public View PrepareCustomTabView(INavigation navigation, PageBase pageBase, DataContentPageElement currentTabElement, double bannerHeight, double tabGridHeight, bool currentlyHidden);

        /// <summary>
        /// Tab is shown
        /// </summary>
        /// <param name="activeView"></param>
        /// <param name="data"></param>
        public Task TabShown(View activeView, Object data);

        /// <param name="activeView"></param>
        public Task TabHidden(View activeView);

        /// <summary>
        /// Tab banner gere icon has been pressed
        /// </summary>
        /// <param name="message"></param>
        /// <param name="bannerHeight"></param>
        public void TabsBannerIconPressed(string message, Object parameter, Grid fullViewLayout, double bannerHeight);

        /// <summary>
        /// Hook on the back button pressed
        /// </summary>
        /// <param name="activeView"></param>
        /// <param name="backButtonResult"></param>
        public bool BackButtonPressedHook(View activeView, bool backButtonResult);

        /// <summary>
        /// Menu tabs, look for a tab by value (code, title) and go on it
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns><code="true">Tab has been found and activated</code>
        /// <code="false">Tab has not been found or activate</code></returns>
        public bool EventMenuTabsGoToTab(GoToTabEventViewModel parameters);

        /// <summary>
        /// Open a view out of the tab view without being attached to a TabWrapper
        /// </summary>
        /// <param name="navigation"></param>
        /// <param name="parameters"></param>
        public bool EventMenuTabsOpenOutFromMenuView(INavigation navigation, PageBase pageBase, OpenOutFromMenuViewEventViewModel parameters);

        /// <summary>
        /// Close Out from tabs
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns><code="true">Element found and closed</code>
        /// <code="false">No element found</code></returns>
        public bool EventMenuTabsCloseOutFromMenuView(Object parameters);

        /// <summary>
        /// Reload all teh tabs data, section, views, etc
        /// </summary>
        public Task RefreshCustomViews();

        /// <summary>
        /// Tell tab that and api call has been done
        /// </summary>
        /// <param name="callerWaiting"></param>
        /// <param name="result"></param>
        /// <param name="isCallValid"></param>
        public void ApiCallResult(CallerWaiting callerWaiting, object result, bool isCallValid);

        /// <summary>
        /// When the Tabpage is destroyed, also destroy events
        /// Btw the event are autodestroyed by the garbage collector, but sometime it does not :(
        /// </summary>
        public void TabPageDestroyed();
    }
}
