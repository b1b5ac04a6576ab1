/*
 * Xamarin.Forms page that keeps its binding context as a HomeViewModel and has it set up the view
 * each time the page appears.
 */
using MobileApp.TaskViewModels;
using Prism.Navigation;
using Syncfusion.SfTabView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        private HomeViewModel m_viewModel;
        public HomePage()
        {
            this.InitializeComponent();
            // Read after InitializeComponent so any context the XAML sets is in place.
            m_viewModel = this.BindingContext as HomeViewModel;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, not just the first, so returning to this page repeats the
            // setup.
            m_viewModel.SetupView();
        }
    }
}
