/*
 * Builds the page from XAML, then passes it to ViewModelBinder with FixtureScheduleViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.Helpers;
using MobileApp.ViewModels;

namespace MobileApp.Views
{
    public partial class FixtureSchedulePage : ContentPage
    {
        public FixtureSchedulePage()
        {
            InitializeComponent();
            
            // Comes after InitializeComponent so the XAML-built elements already exist.
            ViewModelBinder.BindViewModelAndLoad<FixtureScheduleViewModel>(this);
        }
    }
}
