/*
 * Shows a centered loading spinner and caption when the page appears, coloured for the light or
 * dark theme from application resources.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmptyPage : ContentPage
    {
        public EmptyPage()
        {
            // Loads the page's XAML markup, which declares the ePage element that LoadAppIndicator
            // later fills.
            InitializeComponent();
        }

        async void MyDelay()
        {
            App.Current.MainPage = new NavigationPage(new MainPage());
            await Task.Delay(1000);
        }

        /// <summary>
        /// Builds the spinner and caption and swaps them in as ePage's whole content, replacing
        /// what the markup defined. Nothing here is awaited, so it finishes before OnAppearing
        /// returns.
        /// </summary>
        async void LoadAppIndicator()
        {
            ActivityIndicator ac_indicator = new ActivityIndicator()
            {
                IsRunning = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // Uses the light or dark resource to match the current theme. Each resource must hold
            // a Color for the cast to work.
            ac_indicator.SetAppThemeColor(ActivityIndicator.ColorProperty, (Color)Application.Current.Resources["ActivityIndicator_light"], (Color)Application.Current.Resources["ActivityIndicator_dark"]);

            Label ac_label = new Label()
            {
                Text = "Запуск приложения...",
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 14
            };
            ac_label.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["ActivityIndicator_text_light"], (Color)Application.Current.Resources["ActivityIndicator_text_dark"]);

            ePage.Content = new StackLayout
            {
                Children =
               {
                    ac_indicator,
                    ac_label
               },
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs each time the page appears, so the content is rebuilt on every return to this
            // page.
            LoadAppIndicator();
        }
    }
}
