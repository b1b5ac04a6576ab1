using System;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.ViewModels;
using CYVETO.Api.ApiClient;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class About : ContentPage
    {
        public About()
        {
            InitializeComponent();
            BindingContext = new AboutViewModel();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Tapping the host label points the API at the test address (CYVETO_TEST_API_URI_BASE,
            // else a fixed one) for the rest of the session.
            Settings.Api.UriBase = Environment.GetEnvironmentVariable("CYVETO_TEST_API_URI_BASE") ?? "http://203.0.113.10:82";
            // The client is rebuilt so later calls use the new base address.
            CommonHelper.ResetApiClient();
            ((Label)sender).Text = Settings.Api.UriBase;
        }
    }
}
