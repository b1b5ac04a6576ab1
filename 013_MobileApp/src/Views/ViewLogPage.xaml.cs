/*
 * Shows the log through a bound ViewLogViewModel, reloads its data whenever the page appears, and
 * closes as a modal page.
 */
#region Using Directives

using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MobileApp.ViewModels;
using MobileApp.Helpers;

#endregion

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ViewLogPage : ContentPage
    {
        #region Constructors

        public ViewLogPage()
        {
			InitializeComponent();

			ViewModelBinder.BindViewModel<ViewLogViewModel>(this);

			// Reloads on every appearance, not only the first, so returning to the page refreshes
			// the log.
			Appearing += async (sender, args) =>
			{
				await ViewModelBinder.GetViewModel<ViewLogViewModel>(this).LoadDataAsync();
			};
        }

		#endregion

		#region Event Handlers

		async void CloseButton_OnClicked(object sender, EventArgs e)
		{
			// Pops the top modal page, so this page is expected to have been pushed modally.
			await Navigation.PopModalAsync();
		}

		void Email_Clicked(object sender, EventArgs e)
		{
		}

		#endregion
	}
}
