/*
 * Listing page built from compiled XAML that uses MatchReportsListingViewModel with
 * CompletedMatches false, the opposite of the archive page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.Helpers;
using MobileApp.ViewModels;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchReportsListingPage : ContentPage
    {
        public MatchReportsListingPage()
        {
            InitializeComponent();

            // Assigned before the BindViewModelAndLoad call below.
            ViewModelBinder.GetViewModel<MatchReportsListingViewModel>(this).CompletedMatches = false;

            ViewModelBinder.BindViewModelAndLoad<MatchReportsListingViewModel>(this);
        }
    }
}
