/*
 * Shows details for one disc id; selecting a row stores its lesson date globally, closes this page
 * and switches the main page.
 */
using MobileApp.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TabelDetailPage : ContentPage
	{
		TabelDetailViewModel viewModel;
		public TabelDetailPage(int discId, bool showPresence)
		{
			// The view model is bound before InitializeComponent, so XAML bindings resolve on
			// load.
			BindingContext = viewModel = new TabelDetailViewModel(discId, showPresence);
			InitializeComponent();
		}
		async void collectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			AppSetting.selDatePicker = ((TabelDetail)e.CurrentSelection[0]).lessonDate;
			await Navigation.PopAsync();
            // Runs only after the pop completes.
            MainPage.Get.QuabetecChangePage(0);
		}
	}
}
