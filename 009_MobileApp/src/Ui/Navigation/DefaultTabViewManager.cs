/*
 * Supplies a do-nothing implementation of ITabViewManager. Each hook either does nothing or
 * returns a fixed value: null, true, false, a completed task, or the back-button result it was
 * given.
 */
using MobileApp.Ui.Pages;
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Navigation.EventViewModels;

namespace MobileApp.Ui.Navigation
{
	public class DefaultTabViewManager : ITabViewManager
	{
		/// <summary>
		/// The tabs accessor is accepted but not stored, so none of the hooks below can reach the
		/// tabs.
		/// </summary>
		public DefaultTabViewManager(INavigationTabsAccessor navigationTabs)
		{
		}

		public View BuildBannerView()
		{
			return null;
		}

		public void AddCustomViews(Grid fullViewLayout)
		{
		}

		public Task<bool> InitializeFirstView(Dictionary<Grid, View> contentViews)
		{
			// Reports success without reading or changing contentViews.
			return Task.FromResult(true);
		}

		public bool IgnoreTab(DataContentPageElement currentTabElement)
		{
			return false;
		}

		public View PrepareCustomTabView(INavigation navigation, PageBase pageBase, DataContentPageElement currentTabElement, double bannerHeight, double tabGridHeight, bool currentlyHidden)
		{
			return null;
		}

		public async Task TabShown(View activeView, object data)
		{
			await Task.CompletedTask;
		}

		public async Task TabHidden(View activeView)
		{
			await Task.CompletedTask;
		}

		public void TabsBannerIconPressed(string message, object parameter, Grid fullViewLayout, double bannerHeight)
		{
		}

		public bool BackButtonPressedHook(View activeView, bool backButtonResult)
		{
			// Passes the incoming result through unchanged, so the back-button outcome decided by
			// the caller stands.
			return backButtonResult;
		}

		public bool EventMenuTabsGoToTab(GoToTabEventViewModel parameters)
		{
			// Returning true here and in the two menu-view hooks below lets the caller's handling
			// go ahead.
			return true;
		}

		public bool EventMenuTabsOpenOutFromMenuView(INavigation navigation, PageBase pageBase, OpenOutFromMenuViewEventViewModel parameters)
		{
			return true;
		}

		public bool EventMenuTabsCloseOutFromMenuView(object parameters)
		{
			return true;
		}

		public async Task RefreshCustomViews()
		{
			await Task.CompletedTask;
		}

		public void ApiCallResult(MobileApp.Logic.Services.CallerWaiting callerWaiting, object result, bool isCallValid)
		{
		}

		public void TabPageDestroyed()
		{
		}
	}
}
