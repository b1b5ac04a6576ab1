/*
 * Sets the landing view model's SuppressUnauthorizedError flag, then binds and loads that view
 * model for this page; the parameterless constructor always sets the flag to false, while the
 * other passes in the caller's value.
 */
using MobileApp.Helpers;
using MobileApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LandingPage : ContentPage
	{
		public LandingPage ()
		{
			InitializeComponent ();
            ViewModelBinder.GetViewModel<LandingViewModel>(this).SuppressUnauthorizedError = false;
            ViewModelBinder.BindViewModelAndLoad<LandingViewModel>(this);
        }

        public LandingPage(bool suppressSignout)
        {
            InitializeComponent();
            // The flag is assigned before BindViewModelAndLoad is called, so it already holds this
            // value when loading starts.
            ViewModelBinder.GetViewModel<LandingViewModel>(this).SuppressUnauthorizedError = suppressSignout;
            ViewModelBinder.BindViewModelAndLoad<LandingViewModel>(this);
        }
	}
}
