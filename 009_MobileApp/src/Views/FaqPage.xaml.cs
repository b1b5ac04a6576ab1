/*
 * Shows a FAQ web page in a WebView and switches between the browser, a loading indicator and a
 * no-network label, based on AppSetting.activeNetwork. While a load runs, the navigating handler
 * hides the browser. The navigated handler removes page elements with jQuery scripts, applies dark
 * colours when the app theme is dark, and then shows the browser. When the page disappears, it
 * removes a FaqPage from the navigation stack.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FaqPage : ContentPage
    {
        public FaqPage()
        {
            InitializeComponent();

            // The environment variable, when set, replaces the built-in address; a value that is
            // not an absolute URI makes the Uri constructor throw.
            Browser.Source = new Uri(Environment.GetEnvironmentVariable("SCHOOL_FAQ_URL") ?? "https://help-portal.example/customers/education/mobile-version/faq/");
        }

        private async void Browser_Navigated(object sender, WebNavigatedEventArgs e)
        {
            if (AppSetting.activeNetwork)
            {
                try
                {
                    // Each script takes [0] from its selector result; if a call throws, the
                    // remaining edits are skipped and the catch still shows the page.
                    await Browser.EvaluateJavaScriptAsync("$('div[class=\"telraria_header telraria_header_in_page\"]')[0].remove();");
                    await Browser.EvaluateJavaScriptAsync("$('div[class=\"telraria_breadcrumbs\"]')[0].remove();");
                    await Browser.EvaluateJavaScriptAsync("$('ul[class=\"telraria_in_pages__menu_r\"]')[0].remove();");
                    await Browser.EvaluateJavaScriptAsync("$('div[class=\"telraria_footer\"]')[0].remove();");

                    if (AppSetting.appTheme == OSAppTheme.Dark)
                    {
                        await Browser.EvaluateJavaScriptAsync("$('body').css('background-color', '#151515');");
                        await Browser.EvaluateJavaScriptAsync("$('body').css('color', '#F2F2F2');");
                    }

                    Browser.IsVisible = true;
                    Loader.IsVisible = false;
                    noInternetLabel.IsVisible = false;
                }
                catch
                {
                    Browser.IsVisible = true;
                    Loader.IsVisible = false;
                    noInternetLabel.IsVisible = false;
                }
            }
            else
            {
                Browser.IsVisible = false;
                Loader.IsVisible = false;
                noInternetLabel.IsVisible = true;
            }
        }

        private void Browser_Navigating(object sender, WebNavigatingEventArgs e)
        {
            if (AppSetting.activeNetwork)
            {
                // The browser stays hidden until the navigated handler has edited the loaded page.
                Browser.IsVisible = false;
                Loader.IsVisible = true;
                noInternetLabel.IsVisible = false;
            }
            else
            {
                Browser.IsVisible = false;
                Loader.IsVisible = false;
                noInternetLabel.IsVisible = true;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            AppSetting.Get.SendLog("Страница-Вопросы_и_ответы");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // The loop stops at the first FaqPage, so enumeration never continues after RemovePage
            // changes the stack.
            foreach (Page page in Navigation.NavigationStack)
            {
                if (page.GetType().Name == "FaqPage")
                {
                    Navigation.RemovePage(page);
                    break;
                }
            }
        }
    }
}
