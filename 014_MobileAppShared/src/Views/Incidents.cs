/*
 * Shows the incident list with a spinner until data is loaded. When online it fetches incident
 * data in the background; when offline it sets up the view with no data and rebuilds itself once
 * connectivity changes. Links in the embedded web views open in the external browser. The
 * report-a-leak and contact-us taps pop this page, then send a launch request half a second later.
 */
using System;

using Xamarin.Forms;
using Xamarin.Essentials;

using MobileApp.Shared.Constants;
using MobileApp.Shared.ViewModels;
using System.IO;
using System.Security.Policy;
using Xamarin.Forms.Xaml;
using MobileApp.Shared.Common.Helpers;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;

namespace MobileApp.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Incidents : ContentPage
    {
        public Incidents()
        {
            InitializeComponent();

            //set ViewModel to the Incidents viewmodel
            BindingContext = new IncidentsViewModel();
        }

        /// <summary>
        /// Returns null whenever BindingContext holds anything other than an IncidentsViewModel.
        /// </summary>
        IncidentsViewModel ViewModel => BindingContext as IncidentsViewModel;

        protected override void OnAppearing()
        {
            LogHelper.Logger?.Info("Incidents.OnAppearing");
            // A resuming session keeps the current data and skips the reload and spinner.
            if (SessionContext.Current.IsResuming)
                return;

            progressInd.IsVisible = true;
            progressInd.IsRunning = true;

            if (CommonHelper.HasConnectivity)
            {
                Action action = () => ViewModel.FetchIncidentData(this);
                AsyncHelper.RunInBackground(action);
            } else
            {
                ViewModel.SetupData(this, null);

                // Removing the handler before adding it keeps one subscription even when
                // OnAppearing runs again while still offline.
                Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
                Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            }

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
        }

        /// <summary>
        /// Swaps in a fresh view model and reruns OnAppearing, which fetches data if now online or
        /// subscribes again if still offline.
        /// </summary>
        void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Refresh the page when connectivity changes
            BindingContext = null;
            BindingContext = new IncidentsViewModel();
            OnAppearing();
        }

        internal void HideProgressIndicator()
        {
            progressInd.IsRunning = false; // Stop the header spinner
            progressInd.IsVisible = false; // Hide the spinner
        }

        protected void incidentList_ViewCellTapped(object sender, EventArgs args)
        {
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
        }

        // Nav to the LeakForm
        bool SendReportALeakLaunchRequest()
        {
            // Setup the params to launch the leak form
            MessagingCenter.Send<LaunchFeatureRequest>(new LaunchFeatureRequest("ReportALeak"), MessagingCenterConstants.LaunchFeatureRequest);
            return false;
        }

        // Nav to the ContactUs Form
        bool SendContactUsLaunchRequest()
        {
            // Setup the params to launch the contact us form
            MessagingCenter.Send<LaunchFeatureRequest>(new LaunchFeatureRequest("ContactUs"), MessagingCenterConstants.LaunchFeatureRequest);
            return false;
        }

        // Nav to the ReportALeak form
        async void ReportALeak_Tapped(object sender, EventArgs e)
        {
            // Popping first and delaying the launch request lets the navigation finish. The
            // callback returns false, so the timer fires only once.
            await Navigation.PopAsync();
            Device.StartTimer(TimeSpan.FromSeconds(.5), SendReportALeakLaunchRequest);
        }

        // Nav to the ContactUs form
        async void ContactUs_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
            // The same pop-then-delay pattern, but the request is sent through CommonHelper.
            Device.StartTimer(TimeSpan.FromSeconds(.5), CommonHelper.SendContactUsLaunchRequest);
        }

        void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Website url is partially stored on the API side - append full domain to string
            Uri uri;
            // Any URL without "http" is treated as relative and joined to the configured website.
            // For example, "news/1" becomes the website base plus "news/1".
            if (!e.Url.ToLower().Contains("http"))
            {
                string url = Path.Combine(Settings.Common.Website, e.Url);
                uri = new Uri(url);
            }
            else
            {
                uri = new Uri(e.Url);
            }

            // Every non-file URL is cancelled in the web view and opened externally instead; file:
            // URLs still load inline.
            if (!e.Url.Contains("file:"))
            {
                e.Cancel = true;
                Device.OpenUri(uri);
            }
        }

        void ShowMore_Tapped(object sender, EventArgs e)
        {

            // The WebView named "webView" is looked up in the tapped label's parent view.
            WebView wb = ((View)((View)sender).Parent).FindByName<WebView>("webView");

            if (wb != null)
            {
                double wbHeight = wb.Height;
                // Each tap adds 150 to the requested height. Starting from 200, this gives 350,
                // then 500, at which point the label changes to "- Close up". The next tap resets
                // the height to 200. The check compares the rendered Height, not HeightRequest.
                if ((wbHeight < 500) && (((Label)sender).Text != "- Close up"))
                {
                    wb.HeightRequest = wb.HeightRequest + 150;
                    if (wb.HeightRequest >= 500) ((Label)sender).Text = "- Close up";
                }
                else
                {
                    wb.HeightRequest = 200;
                    ((Label)sender).Text = "+ Show more";
                }
            }
        }
    }
}
