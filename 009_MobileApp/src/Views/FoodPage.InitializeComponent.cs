using MobileApp.Helpers;
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Microcharts.Forms;
using SkiaSharp;
using Microcharts;
using System.Runtime.CompilerServices;

namespace MobileApp.Views
{
    public partial class FoodPage : ContentPage
    {
        Label month_label, payLabel;
        Frame allPage, diningroomPage, buffetPage, billReplenishmentPage, payButton;
        ScrollView scrollView;

#if false // repeats the FoodPage() of FoodPage.xaml.cs, which the build keeps
        public FoodPage()
        {
            InitializeComponent();
        }
#endif

        private static Color ResourceColor(string key)
        {
            // Throws if the key is missing from application resources or the resource is not a
            // Color.
            return (Color)Application.Current.Resources[key];
        }

        /// <summary>
        /// Builds the page in code instead of XAML; every field used by the event handlers (month
        /// label, tabs, scroll view, pay button) is assigned here.
        /// </summary>
        private void InitializeComponent()
        {
            NavigationPage.SetTitleView(this, new StackLayout
            {
                Children =
                {
                    new Label
                    {
                        Text = "Питание",
                        Style = (Style)Application.Current.Resources["page_title"]
                    }
                }
            });

            var root = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            root.SetAppThemeColor(VisualElement.BackgroundColorProperty, ResourceColor("background_page_light"), ResourceColor("background_page_dark"));
            root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Month selector bar
            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            header.SetAppThemeColor(VisualElement.BackgroundColorProperty, ResourceColor("primary_light"), ResourceColor("primary_dark"));
            Grid.SetRow(header, 0);

            var monthPanel = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(18, 0, 0, 0),
                HeightRequest = 28,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            var calendarImage = new Image
            {
                Source = "calendar",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 28,
                WidthRequest = 28
            };
            var calendarTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            calendarTap.Tapped += ToolbarItem_Clicked;
            calendarImage.GestureRecognizers.Add(calendarTap);
            monthPanel.Children.Add(calendarImage);

            month_label = new Label
            {
                MaxLines = 1,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            month_label.SetAppThemeColor(Label.TextColorProperty, ResourceColor("primary_text_light"), ResourceColor("primary_text_dark"));
            var monthTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            monthTap.Tapped += ToolbarItem_Clicked;
            month_label.GestureRecognizers.Add(monthTap);
            monthPanel.Children.Add(month_label);

            header.Children.Add(monthPanel);
            root.Children.Add(header);

            var spacer = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 0)
            };
            spacer.SetAppThemeColor(VisualElement.BackgroundColorProperty, ResourceColor("background_page_light"), ResourceColor("background_page_dark"));
            Grid.SetRow(spacer, 1);
            root.Children.Add(spacer);

            var roundedTop = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = new CornerRadius(10, 10, 0, 0)
            };
            roundedTop.SetAppThemeColor(VisualElement.BackgroundColorProperty, ResourceColor("background_page_light"), ResourceColor("background_page_dark"));
            Grid.SetRow(roundedTop, 1);
            root.Children.Add(roundedTop);

            // Tabs
            var tabsScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(tabsScroll, 2);

            var tabs = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            Frame CreateTopButton(double width, string text, EventHandler tapped)
            {
                var frame = new Frame
                {
                    WidthRequest = width,
                    Style = (Style)Application.Current.Resources["Food_TopBtn_style"]
                };
                var label = new Label
                {
                    Text = text,
                    Style = (Style)Application.Current.Resources["Food_TopBtn_text_style"]
                };
                var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                tap.Tapped += tapped;
                label.GestureRecognizers.Add(tap);
                frame.Content = label;
                return frame;
            }

            allPage = CreateTopButton(50, "Все", ShowAllPage);
            tabs.Children.Add(allPage);
            diningroomPage = CreateTopButton(90, "Столовая", ShowDiningroomPage);
            tabs.Children.Add(diningroomPage);
            buffetPage = CreateTopButton(70, "Буфет", ShowBuffetPage);
            tabs.Children.Add(buffetPage);
            billReplenishmentPage = CreateTopButton(105, "Пополнения", ShowBillReplenishmentPage);
            tabs.Children.Add(billReplenishmentPage);

            tabsScroll.Content = tabs;
            root.Children.Add(tabsScroll);

            // Content area
            var contentGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            Grid.SetRow(contentGrid, 3);

            scrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 10, 10, 10),
                Padding = new Thickness(0, 0, 0, 50)
            };
            scrollView.SetAppThemeColor(VisualElement.BackgroundColorProperty, ResourceColor("background_page_light"), ResourceColor("background_page_dark"));
            contentGrid.Children.Add(scrollView);

            var busyPanel = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            busyPanel.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

            var activityIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            activityIndicator.SetAppThemeColor(ActivityIndicator.ColorProperty, ResourceColor("ActivityIndicator_light"), ResourceColor("ActivityIndicator_dark"));
            busyPanel.Children.Add(activityIndicator);

            var loadingLabel = new Label
            {
                Text = "Загрузка...",
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center
            };
            loadingLabel.SetAppThemeColor(Label.TextColorProperty, ResourceColor("ActivityIndicator_text_light"), ResourceColor("ActivityIndicator_text_dark"));
            busyPanel.Children.Add(loadingLabel);

            contentGrid.Children.Add(busyPanel);
            root.Children.Add(contentGrid);

            // Top-up button
            payButton = new Frame
            {
                WidthRequest = 130,
                HeightRequest = 35,
                CornerRadius = 40,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 0, 10),
                IsEnabled = false,
                IsVisible = false
            };
            payButton.SetAppThemeColor(VisualElement.BackgroundColorProperty, ResourceColor("payButton_color_light"), ResourceColor("payButton_color_dark"));
            Grid.SetRow(payButton, 3);
            var payTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            payTap.Tapped += ShowPayPage;
            payButton.GestureRecognizers.Add(payTap);

            payLabel = new Label
            {
                Text = "Пополнить",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            payLabel.SetAppThemeColor(Label.TextColorProperty, ResourceColor("primary_text_light"), ResourceColor("primary_text_dark"));
            payButton.Content = payLabel;
            root.Children.Add(payButton);

            Content = root;
        }
    }
}
