/*
 * Builds the attendance page's whole view tree in code and keeps the labels and frames that are
 * updated later in fields. The header is a three-row grid. The top row is a month bar where
 * tapping the calendar image or the month label both raise Calendar_Tapped. The middle row is a
 * nine-column week strip: column 0 is the back arrow, columns 1–7 hold the day frames, and column
 * 8 is the forward arrow. Left and right swipes on the strip both go to OnSwiped.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;

namespace MobileApp.Views
{
    public partial class QuabetecPage : ContentPage
    {
        /// <summary>
        /// These fields are null until InitializeComponent runs, because it is the only place they
        /// are assigned.
        /// </summary>
        private Label month_label;
        private Label year_label;
        private Dropdown dropdown;
        private Label weekBack_label;
        private Frame monday_frame;
        private Label monday_day;
        private Label monday_data;
        private Frame tuesday_frame;
        private Label tuesday_day;
        private Label tuesday_data;
        private Frame wednesday_frame;
        private Label wednesday_day;
        private Label wednesday_data;
        private Frame thursday_frame;
        private Label thursday_day;
        private Label thursday_data;
        private Frame friday_frame;
        private Label friday_day;
        private Label friday_data;
        private Frame saturday_frame;
        private Label saturday_day;
        private Label saturday_data;
        private Frame sunday_frame;
        private Label sunday_day;
        private Label sunday_data;
        private Label weekForth_label;
        private ScrollView scrollView;

        /// <summary>
        /// The scroll view and the loading overlay share the single cell of contentGrid. While
        /// IsBusy on the binding context is true, the overlay and its spinner draw on top of the
        /// scroll view.
        /// </summary>
        private void InitializeComponent()
        {
            var titleLabel = new Label
            {
                Text = "Успеваемость",
                Style = (Style)FindStaticResource("page_title")
            };
            var titleLayout = new StackLayout();
            titleLayout.Children.Add(titleLabel);
            NavigationPage.SetTitleView(this, titleLayout);

            var rootLayout = new StackLayout();
            rootLayout.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)FindStaticResource("background_page_light"),
                (Color)FindStaticResource("background_page_dark"));

            var headerGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            headerGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)FindStaticResource("primary_light"),
                (Color)FindStaticResource("primary_dark"));
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70) });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var monthBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            monthBar.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)FindStaticResource("primary_light"),
                (Color)FindStaticResource("primary_dark"));
            Grid.SetRow(monthBar, 0);

            var monthLayout = new StackLayout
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
            var calendarImageTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            calendarImageTap.Tapped += Calendar_Tapped;
            calendarImage.GestureRecognizers.Add(calendarImageTap);
            monthLayout.Children.Add(calendarImage);

            month_label = new Label
            {
                TextColor = Color.FromHex("#E9F0F5"),
                MaxLines = 1,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            var monthLabelTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            monthLabelTap.Tapped += Calendar_Tapped;
            month_label.GestureRecognizers.Add(monthLabelTap);
            monthLayout.Children.Add(month_label);

            year_label = new Label
            {
                TextColor = Color.FromHex("#A1A1A1"),
                MaxLines = 1,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            monthLayout.Children.Add(year_label);

            dropdown = new Dropdown
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            monthLayout.Children.Add(dropdown);

            monthBar.Children.Add(monthLayout);
            headerGrid.Children.Add(monthBar);

            var weekBackground = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = new CornerRadius(10, 10, 0, 0)
            };
            weekBackground.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)FindStaticResource("background_page_light"),
                (Color)FindStaticResource("background_page_dark"));
            Grid.SetRow(weekBackground, 1);
            headerGrid.Children.Add(weekBackground);

            var weekLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 0)
            };
            Grid.SetRow(weekLayout, 1);
            var swipeLeft = new SwipeGestureRecognizer { Direction = SwipeDirection.Left, Threshold = 20 };
            swipeLeft.Swiped += OnSwiped;
            weekLayout.GestureRecognizers.Add(swipeLeft);
            var swipeRight = new SwipeGestureRecognizer { Direction = SwipeDirection.Right, Threshold = 20 };
            swipeRight.Swiped += OnSwiped;
            weekLayout.GestureRecognizers.Add(swipeRight);

            var weekGrid = new Grid
            {
                ColumnSpacing = 2,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            for (int column = 0; column < 9; column++)
            {
                weekGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }
            weekGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var weekBackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0,
                Padding = new Thickness(7)
            };
            Grid.SetColumn(weekBackLayout, 0);
            var weekBackTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            weekBackTap.Tapped += WeekBack_Tapped;
            weekBackLayout.GestureRecognizers.Add(weekBackTap);
            weekBack_label = new Label
            {
                Text = "\uF104",
                FontSize = 24,
                FontFamily = "fontawesome-webfont.ttf#FontAwesome",
                TextColor = Color.FromHex("#045772"),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            };
            weekBackLayout.Children.Add(weekBack_label);
            weekGrid.Children.Add(weekBackLayout);

            monday_frame = CreateDayFrame("ПН", 1, LayoutOptions.FillAndExpand, Monday_Tapped, out monday_day, out monday_data);
            weekGrid.Children.Add(monday_frame);
            tuesday_frame = CreateDayFrame("ВТ", 2, LayoutOptions.Center, Tuesday_Tapped, out tuesday_day, out tuesday_data);
            weekGrid.Children.Add(tuesday_frame);
            wednesday_frame = CreateDayFrame("СР", 3, LayoutOptions.Center, Wednesday_Tapped, out wednesday_day, out wednesday_data);
            weekGrid.Children.Add(wednesday_frame);
            thursday_frame = CreateDayFrame("ЧТ", 4, LayoutOptions.Center, Thursday_Tapped, out thursday_day, out thursday_data);
            weekGrid.Children.Add(thursday_frame);
            friday_frame = CreateDayFrame("ПТ", 5, LayoutOptions.Center, Friday_Tapped, out friday_day, out friday_data);
            weekGrid.Children.Add(friday_frame);
            saturday_frame = CreateDayFrame("СБ", 6, LayoutOptions.Center, Saturday_Tapped, out saturday_day, out saturday_data);
            weekGrid.Children.Add(saturday_frame);
            sunday_frame = CreateDayFrame("ВС", 7, LayoutOptions.Center, Sunday_Tapped, out sunday_day, out sunday_data);
            weekGrid.Children.Add(sunday_frame);

            var weekForthLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0,
                Padding = new Thickness(7)
            };
            Grid.SetColumn(weekForthLayout, 8);
            var weekForthTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            weekForthTap.Tapped += WeekForth_Tapped;
            weekForthLayout.GestureRecognizers.Add(weekForthTap);
            weekForth_label = new Label
            {
                Text = "\uF105",
                FontSize = 24,
                TextColor = Color.FromHex("#045772"),
                FontFamily = "fontawesome-webfont.ttf#FontAwesome",
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            };
            weekForthLayout.Children.Add(weekForth_label);
            weekGrid.Children.Add(weekForthLayout);

            weekLayout.Children.Add(weekGrid);
            headerGrid.Children.Add(weekLayout);

            var separatorLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.FromHex("#FAFAFA")
            };
            Grid.SetRow(separatorLayout, 2);
            var separator = new BoxView
            {
                Color = Color.FromHex("#9B9B9B"),
                HeightRequest = 0.5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            separatorLayout.Children.Add(separator);
            headerGrid.Children.Add(separatorLayout);

            rootLayout.Children.Add(headerGrid);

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
                Padding = new Thickness(0, 20, 0, 20),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            scrollView.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)FindStaticResource("background_page_light"),
                (Color)FindStaticResource("background_page_dark"));
            contentGrid.Children.Add(scrollView);

            var loadingLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            loadingLayout.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

            var activityIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            activityIndicator.SetAppThemeColor(ActivityIndicator.ColorProperty,
                (Color)FindStaticResource("ActivityIndicator_light"),
                (Color)FindStaticResource("ActivityIndicator_dark"));
            loadingLayout.Children.Add(activityIndicator);

            var loadingLabel = new Label
            {
                Text = "Загрузка...",
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center
            };
            loadingLabel.SetAppThemeColor(Label.TextColorProperty,
                (Color)FindStaticResource("ActivityIndicator_text_light"),
                (Color)FindStaticResource("ActivityIndicator_text_dark"));
            loadingLayout.Children.Add(loadingLabel);

            contentGrid.Children.Add(loadingLayout);
            rootLayout.Children.Add(contentGrid);

            Content = rootLayout;
        }

        /// <summary>
        /// Builds one tappable day cell and returns its weekday and data labels through out
        /// parameters, so the caller can store them in fields.
        /// </summary>
        private Frame CreateDayFrame(string dayName, int column, LayoutOptions contentOptions, EventHandler tapped, out Label dayLabel, out Label dataLabel)
        {
            var frame = new Frame
            {
                HasShadow = false,
                BackgroundColor = Color.Transparent,
                CornerRadius = 8,
                Padding = new Thickness(7),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            // The column has to be set before the frame is added to weekGrid. Values 1–7 leave
            // columns 0 and 8 free for the arrows.
            Grid.SetColumn(frame, column);
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.Tapped += tapped;
            frame.GestureRecognizers.Add(tap);

            // contentOptions applies to both axes of the inner stack. Monday passes FillAndExpand,
            // while the other days pass Center.
            var dayLayout = new StackLayout
            {
                HorizontalOptions = contentOptions,
                VerticalOptions = contentOptions,
                Spacing = 0
            };
            dayLabel = new Label
            {
                Text = dayName,
                TextColor = Color.Gray,
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Center
            };
            dayLayout.Children.Add(dayLabel);
            dataLabel = new Label
            {
                Style = (Style)FindStaticResource("quabetec_data_label"),
                HorizontalOptions = LayoutOptions.Center
            };
            dayLayout.Children.Add(dataLabel);

            frame.Content = dayLayout;
            return frame;
        }

        /// <summary>
        /// Reads from the application-wide resource dictionary. Callers cast the result to Style or
        /// Color.
        /// </summary>
        private static object FindStaticResource(string key)
        {
            return Application.Current.Resources[key];
        }
	}
}
