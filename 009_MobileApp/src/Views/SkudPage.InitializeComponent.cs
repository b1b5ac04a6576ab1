using MobileApp.Models;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    public partial class SkudPage : ContentPage
    {
        private Label month_label;
        private Label year_label;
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

#if false // repeats the SkudPage() of SkudPage.xaml.cs, which the build keeps
        public SkudPage()
        {
            InitializeComponent();
        }
#endif

        private void InitializeComponent()
        {
            Label titleLabel = new Label
            {
                Text = "Проходы",
                Style = (Style)Resource("page_title"),
                Margin = new Thickness(0, 0, 73, 0)
            };
            StackLayout titleView = new StackLayout();
            titleView.Children.Add(titleLabel);
            NavigationPage.SetTitleView(this, titleView);

            StackLayout rootLayout = new StackLayout();
            rootLayout.SetOnAppTheme(VisualElement.BackgroundColorProperty, Resource("background_page_light"), Resource("background_page_dark"));

            Grid headerGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            headerGrid.SetOnAppTheme(VisualElement.BackgroundColorProperty, Resource("primary_light"), Resource("primary_dark"));
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70) });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            StackLayout monthBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            monthBar.SetOnAppTheme(VisualElement.BackgroundColorProperty, Resource("primary_light"), Resource("primary_dark"));
            Grid.SetRow(monthBar, 0);

            StackLayout monthStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(18, 0, 0, 0),
                HeightRequest = 28,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            Image calendarImage = new Image
            {
                Source = "calendar",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 28,
                WidthRequest = 28
            };
            calendarImage.GestureRecognizers.Add(CreateTap(Calendar_Tapped));
            monthStack.Children.Add(calendarImage);

            month_label = new Label
            {
                TextColor = Color.FromHex("#E9F0F5"),
                MaxLines = 1,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            month_label.GestureRecognizers.Add(CreateTap(Calendar_Tapped));
            monthStack.Children.Add(month_label);

            year_label = new Label
            {
                TextColor = Color.FromHex("#A1A1A1"),
                MaxLines = 1,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            monthStack.Children.Add(year_label);

            monthBar.Children.Add(monthStack);
            headerGrid.Children.Add(monthBar);

            BoxView roundedTop = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = new CornerRadius(10, 10, 0, 0)
            };
            roundedTop.SetOnAppTheme(VisualElement.BackgroundColorProperty, Resource("background_page_light"), Resource("background_page_dark"));
            Grid.SetRow(roundedTop, 1);
            headerGrid.Children.Add(roundedTop);

            StackLayout weekBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0)
            };
            Grid.SetRow(weekBar, 1);

            SwipeGestureRecognizer swipeLeft = new SwipeGestureRecognizer
            {
                Direction = SwipeDirection.Left,
                Threshold = 20
            };
            swipeLeft.Swiped += OnSwiped;
            weekBar.GestureRecognizers.Add(swipeLeft);

            SwipeGestureRecognizer swipeRight = new SwipeGestureRecognizer
            {
                Direction = SwipeDirection.Right,
                Threshold = 20
            };
            swipeRight.Swiped += OnSwiped;
            weekBar.GestureRecognizers.Add(swipeRight);

            Grid daysGrid = new Grid
            {
                ColumnSpacing = 2,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            for (int i = 0; i < 9; i++)
                daysGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            daysGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            StackLayout weekBackStack = CreateArrowStack(0, WeekBack_Tapped);
            weekBack_label = CreateArrowLabel("\uF104");
            weekBackStack.Children.Add(weekBack_label);
            daysGrid.Children.Add(weekBackStack);

            monday_frame = CreateDayFrame("ПН", 1, Monday_Tapped, LayoutOptions.FillAndExpand, out monday_day, out monday_data);
            daysGrid.Children.Add(monday_frame);
            tuesday_frame = CreateDayFrame("ВТ", 2, Tuesday_Tapped, LayoutOptions.Center, out tuesday_day, out tuesday_data);
            daysGrid.Children.Add(tuesday_frame);
            wednesday_frame = CreateDayFrame("СР", 3, Wednesday_Tapped, LayoutOptions.Center, out wednesday_day, out wednesday_data);
            daysGrid.Children.Add(wednesday_frame);
            thursday_frame = CreateDayFrame("ЧТ", 4, Thursday_Tapped, LayoutOptions.Center, out thursday_day, out thursday_data);
            daysGrid.Children.Add(thursday_frame);
            friday_frame = CreateDayFrame("ПТ", 5, Friday_Tapped, LayoutOptions.Center, out friday_day, out friday_data);
            daysGrid.Children.Add(friday_frame);
            saturday_frame = CreateDayFrame("СБ", 6, Saturday_Tapped, LayoutOptions.Center, out saturday_day, out saturday_data);
            daysGrid.Children.Add(saturday_frame);
            sunday_frame = CreateDayFrame("ВС", 7, Sunday_Tapped, LayoutOptions.Center, out sunday_day, out sunday_data);
            daysGrid.Children.Add(sunday_frame);

            StackLayout weekForthStack = CreateArrowStack(8, WeekForth_Tapped);
            weekForth_label = CreateArrowLabel("\uF105");
            weekForthStack.Children.Add(weekForth_label);
            daysGrid.Children.Add(weekForthStack);

            weekBar.Children.Add(daysGrid);
            headerGrid.Children.Add(weekBar);

            StackLayout separatorLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            separatorLayout.SetOnAppTheme(VisualElement.BackgroundColorProperty, Resource("background_page_light"), Resource("background_page_dark"));
            Grid.SetRow(separatorLayout, 2);
            separatorLayout.Children.Add(new BoxView
            {
                Color = Color.FromHex("#9B9B9B"),
                HeightRequest = 0.5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            });
            headerGrid.Children.Add(separatorLayout);

            rootLayout.Children.Add(headerGrid);

            Grid contentGrid = new Grid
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
            contentGrid.Children.Add(scrollView);

            StackLayout busyLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            busyLayout.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

            ActivityIndicator activityIndicator = new ActivityIndicator();
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            activityIndicator.SetOnAppTheme(ActivityIndicator.ColorProperty, Resource("ActivityIndicator_light"), Resource("ActivityIndicator_dark"));
            activityIndicator.HorizontalOptions = LayoutOptions.Center;
            activityIndicator.VerticalOptions = LayoutOptions.Center;
            busyLayout.Children.Add(activityIndicator);

            Label loadingLabel = new Label
            {
                Text = "Загрузка...",
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center
            };
            loadingLabel.SetOnAppTheme(Label.TextColorProperty, Resource("ActivityIndicator_text_light"), Resource("ActivityIndicator_text_dark"));
            busyLayout.Children.Add(loadingLabel);

            contentGrid.Children.Add(busyLayout);
            rootLayout.Children.Add(contentGrid);

            Content = rootLayout;
        }

        /// <summary>
        /// Returns null when there is no current Application or the key is missing. Callers cast or
        /// pass that null on as is.
        /// </summary>
        private static object Resource(string key)
        {
            object value = null;
            if (Application.Current != null)
                Application.Current.Resources.TryGetValue(key, out value);
            return value;
        }

        private static TapGestureRecognizer CreateTap(EventHandler handler)
        {
            TapGestureRecognizer tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.Tapped += handler;
            return tap;
        }

        /// <summary>
        /// Arrows sit in columns 0 and 8 of the nine-column grid, and the weekdays take columns
        /// 1–7.
        /// </summary>
        private static StackLayout CreateArrowStack(int column, EventHandler tapped)
        {
            StackLayout stack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0,
                Padding = new Thickness(7)
            };
            Grid.SetColumn(stack, column);
            stack.GestureRecognizers.Add(CreateTap(tapped));
            return stack;
        }

        private static Label CreateArrowLabel(string glyph)
        {
            return new Label
            {
                Text = glyph,
                FontSize = 24,
                FontFamily = "fontawesome-webfont.ttf#FontAwesome",
                TextColor = Color.FromHex("#045772"),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            };
        }

        /// <summary>
        /// Builds one weekday cell for the given grid column and returns its name and count labels
        /// through the out parameters, so the page can update them later.
        /// </summary>
        private static Frame CreateDayFrame(string dayName, int column, EventHandler tapped, LayoutOptions contentOptions, out Label dayLabel, out Label dataLabel)
        {
            Frame frame = new Frame
            {
                HasShadow = false,
                BackgroundColor = Color.Transparent,
                CornerRadius = 8,
                Padding = new Thickness(7),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(frame, column);
            frame.GestureRecognizers.Add(CreateTap(tapped));

            StackLayout content = new StackLayout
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
            content.Children.Add(dayLabel);

            dataLabel = new Label
            {
                Style = (Style)Resource("skud_data_label")
            };
            content.Children.Add(dataLabel);

            frame.Content = content;
            return frame;
        }

#if false // the week loader of another variant (GlobalSettings, TimeLineService, PushService, SkudSideData: declared nowhere) and repeats of the SkudPage.xaml.cs week handlers, which the build keeps
        /// <summary>
        /// Resets every weekday to "-" and then fills in counts from skudSides. A null list, or a
        /// day with no entry, stays "-".
        /// </summary>
        private void UpdateDaysLabel()
        {
            monday_data.Text = "-";
            tuesday_data.Text = "-";
            wednesday_data.Text = "-";
            thursday_data.Text = "-";
            friday_data.Text = "-";
            saturday_data.Text = "-";
            sunday_data.Text = "-";

            if(skudSides != null)
            {
                for (int i = 0; i < 7; i++)
                {
                    DateTime date = _monday.AddDays(i).Date;

                    // Entries are matched by day of month only. Seven consecutive dates always
                    // have seven distinct day numbers, so a week that crosses a month boundary
                    // still maps each entry to one weekday.
                    if (skudSides.Exists(x => x.date.Day == date.Day))
                    {
                        // Only the first entry with that day number is shown; any later duplicates
                        // are ignored.
                        int index = skudSides.FindIndex(x => x.date.Day == date.Day);

                        switch (date.DayOfWeek)
                        {
                            case DayOfWeek.Monday:
                                monday_data.Text = skudSides[index].all_count.ToString();
                                break;
                            case DayOfWeek.Tuesday:
                                tuesday_data.Text = skudSides[index].all_count.ToString();
                                break;
                            case DayOfWeek.Wednesday:
                                wednesday_data.Text = skudSides[index].all_count.ToString();
                                break;
                            case DayOfWeek.Thursday:
                                thursday_data.Text = skudSides[index].all_count.ToString();
                                break;
                            case DayOfWeek.Friday:
                                friday_data.Text = skudSides[index].all_count.ToString();
                                break;
                            case DayOfWeek.Saturday:
                                saturday_data.Text = skudSides[index].all_count.ToString();
                                break;
                            case DayOfWeek.Sunday:
                                sunday_data.Text = skudSides[index].all_count.ToString();
                                break;
                        }
                    }
                }
            }
        }

        private async Task LoadWeekData()
        {
            User user = GlobalSettings.Instance.UserSettings;

            // The range covers Monday through Monday plus six days, which is Sunday. Both ends go
            // out as yyyy-MM-dd.
            DateTime date_begin = _monday;
            DateTime date_end = _monday.AddDays(6);

            // The doubled braces put literal braces of the filter JSON into the interpolated
            // string.
            string url = $"{TimeLineService.SKUD_SIDES_URL}?fields=all_count,in_count,out_count,date&authtoken={user.authtoken}&filter=filterArgs={{\"id_account\":\"{user.id_account}\", \"id_uniusers\":\"{user.id}\", \"operator_date\":\"between\", \"date_value\":\"[This week]\", \"date_begin\":\"{date_begin.ToString("yyyy-MM-dd")}\", \"date_end\":\"{date_end.ToString("yyyy-MM-dd")}\"}}";

            using (WebClient webClient = new WebClient())
            {
                webClient.Encoding = Encoding.UTF8;

                try
                {
                    string json = await webClient.DownloadStringTaskAsync(url);

                    // If the response is empty, the previous skudSides and labels are kept.
                    if (!String.IsNullOrEmpty(json) && date_begin == _monday)
                    {
                        SkudSideData result = JsonConvert.DeserializeObject<SkudSideData>(json);

                        // The list is replaced wholesale. A null data field leaves every day at
                        // "-".
                        skudSides = result.data;
                        UpdateDaysLabel();
                    }
                }
                catch (Exception ex)
                {
                    // Any download or parse failure is reported here instead of being thrown, so
                    // the page keeps whatever it showed before.
                    PushService.Instance.SendNotify(500, $"Ошибка при выполнении LoadWeekData: {ex.Message}");
                }
            }
        }

        private void WeekForth_Tapped(object sender, EventArgs e)
        {
            _monday = _monday.AddDays(7);

            UpdateMonday();
        }

        private void WeekBack_Tapped(object sender, EventArgs e)
        {
            _monday = _monday.AddDays(-7);

            UpdateMonday();
        }

        /// <summary>
        /// Recomputes the arrow state for the current _monday, starts loading its week and
        /// refreshes the header. Both arrows are enabled first, so at most one is disabled
        /// afterwards.
        /// </summary>
        private void UpdateMonday()
        {
            weekBack.IsEnabled = true;
            weekForth.IsEnabled = true;

            DateTime today = DateTime.Now;
            // Going back stops at the week of today. Going forward stops at the following week.
            if (_monday.Date == DateOfWeek(today, DayOfWeek.Monday).Date)
                weekBack.IsEnabled = false;
            else if (_monday.Date == DateOfWeek(today.AddDays(7), DayOfWeek.Monday).Date)
                weekForth.IsEnabled = false;

            // Not awaited, so the month and year labels update at once. The counts first show as
            // "-" from the call below, then fill in when the download finishes and calls
            // UpdateDaysLabel again.
            Task task = LoadWeekData();

            month_label.Text = _monday.ToString("MMMM", System.Globalization.CultureInfo.GetCultureInfo("ru-RU"));
            year_label.Text = _monday.ToString("yyyy");

            // Until the new week loads, this redraws the previous skudSides against the new
            // _monday.
            UpdateDaysLabel();
        }

        private void OnSwiped(object sender, SwipedEventArgs e)
        {
            // Drops a swipe that arrives while one is being handled. The flag is cleared as soon
            // as the week changes, without waiting for the load.
            if (isBusy)
                return;

            isBusy = true;
            switch (e.Direction)
            {
                // A left swipe moves to the next week and a right swipe to the previous one. These
                // match the forth and back arrows.
                case SwipeDirection.Left:
                    if (weekForth.IsEnabled)
                        WeekForth_Tapped(this, new EventArgs());
                    break;
                case SwipeDirection.Right:
                    if (weekBack.IsEnabled)
                        WeekBack_Tapped(this, new EventArgs());
                    break;
            }
            isBusy = false;
        }
#endif

        public DateTime DateOfWeek(DateTime today, DayOfWeek weekDay)
        {
            // When today already falls on weekDay, the date is returned unchanged, including its
            // time of day.
            if (today.DayOfWeek == weekDay)
                return today;

            // The number of days since Monday, with Sunday counted as the seventh day, gives the
            // offset back to Monday. For example, Wednesday is 2 days after Monday, so this steps
            // two days back.
            DateTime monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));

            return monday;
        }
    }
}
