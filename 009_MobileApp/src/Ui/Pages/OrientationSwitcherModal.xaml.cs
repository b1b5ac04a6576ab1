/*
 * A page that, once shown, pops the topmost modal page off the navigation stack without animation.
 */
using MobileApp.Ui.Controls;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MobileApp.Ui.Pages
{
	public class OrientationSwitcherModal : ContentPage
	{
		protected override void OnAppearing()
		{
			Navigation.PopModalAsync(false);
			base.OnAppearing();
		}
	}
}
