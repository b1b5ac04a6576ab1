/*
 * Archive page that uses MatchReportsListingViewModel with CompletedMatches set to true; the
 * listing page uses the same type with false.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.Helpers;
using MobileApp.ViewModels;

namespace MobileApp.Views
{
    public partial class MatchReportArchivesPage : ContentPage
    {
        public MatchReportArchivesPage()
        {
            InitializeComponent();
            
            // Assigned before the load call below.
            ViewModelBinder.GetViewModel<MatchReportsListingViewModel>(this).CompletedMatches = true;

            ViewModelBinder.BindViewModelAndLoad<MatchReportsListingViewModel>(this);
        }
    }
}
