/*
 * Handles taps on the side menu. A tapped item's page key is shown modally or set as the root
 * detail, and the item's action runs only when no key results. Other handlers close the menu or
 * open the log view.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using MobileApp.Helpers;
using MobileApp.Services;
using MobileApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MenuItem = MobileApp.Models.MenuItem;

namespace MobileApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuPage : ContentPage
	{
		public MenuPage()
		{
			InitializeComponent();

			BackgroundColor = Color.FromHex("444444");
			this.BindViewModel<MenuViewModel>();
		}

		async void MenuItem_OnTapped(object sender, EventArgs e)
		{
			// The item comes from the tapped element's BindingContext; any other sender or context
			// gives null, and the tap does nothing.
			var menuItem = (sender as BindableObject)?.BindingContext as MenuItem;
			var page = menuItem?.NavigationPageKey;

			// A dynamic key overrides NavigationPageKey; an empty result falls through to
			// NavigationAction.
			if (menuItem?.DynamicNavigationPageKey != null) page = menuItem.DynamicNavigationPageKey();

			if (!string.IsNullOrEmpty(page))
			{
				if (menuItem.IsModalDialog)
				{
					await NavigationHelper.ShowModalDialogPage(page);
				}
				else
				{
					await NavigationHelper.SetRootPageDetail(page);
				}
			}
			else if (menuItem?.NavigationAction != null)
			{
				menuItem?.NavigationAction?.Invoke();
			}
		}

		void CloseMenu_OnTapped(object sender, EventArgs e)
		{
			NavigationHelper.CloseMainMenuPage();
		}

		private async void OpenLog_Clicked(object sender, EventArgs e)
		{
			var logItems = (await Logger.GetLog()).OrderByDescending(t => t.Timestamp);

			// The log page opens only when at least one entry exists; otherwise an alert is shown.
			if (!logItems.Any())
			{
				await UserDialogs.Instance.AlertAsync("No log found!", "Log Empty");
			}
			else
			{
				await NavigationHelper.ShowModalDialogPage("viewLog");
			}
		}
	}
}
