/*
 * Hosts a HybridWebView for the URL of a WebViewViewModel. It fetches an access token off the main
 * thread when the link needs one, then builds the browser on the main thread. Navigation events
 * switch the view model's IsLoading on and off, and these handlers are detached when the page
 * disappears.
 */
using System;
using System.Threading.Tasks;
using MobileApp.ViewModels;
using MobileApp.Helpers;
using MobileApp.Services;
using MobileApp.Views.ContentViews;
using NV.Xamarin.Forms.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    public partial class WebViewPage : ContentPage
    {
        public WebViewPage(WebViewViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
            // The token lookup runs on a worker thread; the browser is created and placed back on
            // the main thread, where controls are changed.
            Task.Run(async () =>
                {
                    var accessToken = string.Empty;
                    if (viewModel.IsAuthenticatedLink)
                    {
                        accessToken = await Settings.AccessToken();
                    }
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        var url = viewModel.GetUrl();
                        var browser = new HybridWebView(accessToken, url);
                        // Handlers are attached before Source is set so the first navigation also
                        // toggles IsLoading.
                        browser.Navigating += OnBrowserNavigating;
                        browser.Navigated += OnBrowserNavigated;
                        WebViewParent.Content = browser;
                        browser.Source = url;
                    });
                });
            Disappearing += (sender, args) =>
            {
                // If the page disappears before the browser is created, the pattern fails and
                // nothing is detached.
                if (WebViewParent.Content is HybridWebView b)
                {
                    b.Navigating -= OnBrowserNavigating;
                    b.Navigated -= OnBrowserNavigated;
                }
            };
        }

        private void OnBrowserNavigating(object sender, WebNavigatingEventArgs args)
        {
            if (BindingContext is WebViewViewModel vm)
            {
                vm.IsLoading = true;
            }
        }
        
        private void OnBrowserNavigated(object sender, WebNavigatedEventArgs args)
        {
            if (BindingContext is WebViewViewModel vm)
            {
                vm.IsLoading = false;
            }
        }
    }
}
