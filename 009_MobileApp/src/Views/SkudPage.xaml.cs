/*
 * Shows a week of entry and exit records, one day at a time, and lets the user move between days
 * and weeks. SetDate is the hub: it loads the week containing a date into the view model, rebuilds
 * seven day panels with SetContent, then ChangeDayIndicator shows the panel for the selected day.
 * The global AppSetting.selDatePicker holds the selected date. SetDate sets it, ChangeDayIndicator
 * moves it within the week, and the tap, swipe and appearing handlers read it. The calendar,
 * week-arrow and swipe handlers only work out a new date and pass it back through SetDate. When
 * the view model's IsLoad or IsBusy turns false, the current date is redrawn again.
 */
using Microcharts;
using Microcharts.Forms;
using MobileApp.ViewModels;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamEffects;
using static MobileApp.Entity;
using Plugin.LocalNotifications;
using System.Globalization;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkudPage : ContentPage
    {
        #region Поля

        /// <summary>
        /// View model that holds the week's dates and records. It is also the BindingContext, so
        /// XAML bindings and this code read the same instance.
        /// </summary>
        private SkudModel viewModel;

        /// <summary>
        /// Текущий индекс на странице по дням недели
        /// </summary>
        private int indexTab = 0;

        /// <summary>
        /// Словарь STRING - DATETIME. Нужен для реализации выбора недели через ACTIONSHEET
        /// </summary>
        private Dictionary<string, DateTime> DateTimeDictonary;

        /// <summary>
        /// Стеки для каждого дня недели
        /// </summary>
        private List<StackLayout> Stacks = new List<StackLayout>();

        /// <summary>
        /// Костыльная переменная, которая не дает обновить страницу при закрытии календаря.
        /// </summary>
        public bool trigger;

        /// <summary>
        /// Жест свайпа справа налево
        /// </summary>
        private SwipeGestureRecognizer leftSwipeGesture = new SwipeGestureRecognizer
        {
            Direction = SwipeDirection.Left,
            Threshold = 20
        };

        /// <summary>
        /// Жест свайпа слева направо
        /// </summary>
        private SwipeGestureRecognizer rightSwipeGesture = new SwipeGestureRecognizer
        {
            Direction = SwipeDirection.Right,
            Threshold = 20
        };

        #endregion

        /// <summary>
        /// InitializeComponent has to run first so the named XAML elements exist before InitPage
        /// and the later handlers use them.
        /// </summary>
        public SkudPage()
        {
            InitializeComponent();

            InitPage();
        }

        /// <summary>
        /// Creates one view model for the page's lifetime and hooks the handlers up once. The two
        /// swipe recognizers share OnSwiped, which tells them apart by the swipe direction.
        /// </summary>
        private void InitPage()
        {
            BindingContext = viewModel = new SkudModel();
            // Lets the page redraw after the view model finishes loading, because the day panels
            // are built in code and not through bindings.
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
            leftSwipeGesture.Swiped += OnSwiped;
            rightSwipeGesture.Swiped += OnSwiped;
        }

        /// <summary>
        /// Redraws the current date when the view model reports that a load or busy phase has
        /// ended. It checks only the transition to false, so setting either flag to true does
        /// nothing here.
        /// </summary>
        private async void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The cast assumes the sender is a SkudModel; any other sender would make this line
            // throw.
            if (e.PropertyName == "IsLoad" && !(sender as SkudModel).IsLoad)
            {
                await SetDate(AppSetting.selDatePicker.Date);
            }
            // This is a second, separate check, so a single change raises at most one SetDate call
            // per event.
            if (e.PropertyName == "IsBusy" && !(sender as SkudModel).IsBusy)
            {
                await SetDate(AppSetting.selDatePicker.Date);
            }
        }

        #region Методы

        /// <summary>
        /// Метод выставляет текущую дату.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private async Task SetDate(DateTime dateTime)
        {
            // Any exception during loading or rebuilding is swallowed here. On failure the page
            // keeps whatever panels and highlight it already had.
            try
            {
                // Only the first item, the week start, is used. The view model loads the whole
                // week from that start, whatever weekday the given date falls on.
                DateTime startWeek = PopUpDatePicker.Get.GetStartEndWeekIndx(dateTime).Item1;

                // The global selected date is stored before loading so that ChangeDayIndicator and
                // the other handlers all see the requested day.
                AppSetting.selDatePicker = dateTime;

                // This must finish before the UI is rebuilt, because UpdateWeekTitle and the loop
                // below read CurrentWeekDates and allSkud, which it fills.
                await viewModel.SetModelWeek(startWeek);

                UpdateWeekTitle();

                // Panels from the previous week are dropped so that Stacks again has one entry per
                // date, in the same order as CurrentWeekDates.
                Stacks.Clear();

                // Each date adds exactly one panel, whether or not it has records. This keeps
                // index i in Stacks matched to date i.
                foreach (DateTime day in viewModel.CurrentWeekDates)
                {
                    SetContent(day);
                }

                // DayOfWeek counts Sunday as 0 and Monday as 1. The check below remaps Sunday to 7
                // so the numbers run 1 for Monday to 7 for Sunday. For example, a Sunday gives 0,
                // which becomes 7 and selects the last panel.
                int numDay = (int)AppSetting.selDatePicker.DayOfWeek;

                if (numDay == 0)
                {
                    numDay = 7;
                }

                // Shows the panel for the selected day. It also resets AppSetting.selDatePicker to
                // that same day, so the net date is unchanged.
                ChangeDayIndicator(numDay);

            }
            catch {}
        }

        /// <summary>
        /// Метод создает контент для ScrollView страницы.
        /// </summary>
        /// <param name="date"></param>
        public void SetContent(DateTime date)
        {
            // The time of day is removed so the Date comparison below matches every record from
            // that calendar day.
            date = date.Date;

            // Two equal star columns: the direction label on the left and the time on the right.
            Grid grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition{ Width = new GridLength(5, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },

                },
                ColumnSpacing = 0,
                RowSpacing = 5,
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.FillAndExpand,

            };
            grid.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["skud_BackgroundColor_light"], (Color)Application.Current.Resources["skud_BackgroundColor_dark"]);

            int num_row = 0;

            // This local flag shadows the page's trigger field. It only records whether at least
            // one row was added for this date.
            bool trigger = false;

            Skud prevSkud = null;

            if (viewModel.allSkud.Count != 0)
            {
                // Records are shown in the order allSkud returns them. They are not sorted here.
                foreach (Skud skud in viewModel.allSkud.Where(x => x.DateTime.Date == date))
                {
                    // Skips a record whose hour, minute, second and TypeKeyword all match the
                    // record just before it, so repeated readings in the same second show once.
                    // Only neighbouring records are compared: Entry 10:00:01, Entry 10:00:01, Exit
                    // 10:00:01 gives two rows.
                    if (prevSkud != null && prevSkud.DateTime.Second == skud.DateTime.Second
                            && prevSkud.DateTime.Minute == skud.DateTime.Minute
                            && prevSkud.DateTime.Hour == skud.DateTime.Hour
                            && prevSkud.TypeKeyword == skud.TypeKeyword)
                    {
                        // prevSkud also moves forward on a skipped record, so a run of three
                        // identical readings still collapses to one row.
                        prevSkud = skud;
                        continue;
                    }

                    prevSkud = skud;

                    // Set only when a row is actually added. A day whose records were all skipped
                    // would still show the no-data panel, but the first record of a day is never
                    // skipped.
                    trigger = true;

                    grid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });


                    // Any TypeKeyword other than "Exit" is shown as an entry, in green with the
                    // right-arrow glyph. Only "Exit" gets the red left-arrow label.
                    grid.Children.Add(new Label
                    {
                        Margin = new Thickness(10),
                        FontSize = 15,

                        Text = skud.TypeKeyword == "Exit" ? "\uF060 Выход" : "\uF061 Вход",
                        TextColor = skud.TypeKeyword == "Exit" ? Color.FromHex("#dc3545") : Color.FromHex("#28a745"),
                        FontFamily = AppSetting.Get.MyFont.FontAwesome,
                        HorizontalOptions = LayoutOptions.FillAndExpand,


                    }, 0, num_row);

                    // Each row uses the same row index num_row in both columns, and num_row moves
                    // up only after both labels are placed.
                    grid.Children.Add(new Label
                    {
                        Margin = new Thickness(10),
                        FontSize = 15,
                        Text = skud.DateTime.ToString("HH:mm:ss"),
                        HorizontalTextAlignment = TextAlignment.End,
                        TextColor = skud.TypeKeyword == "Exit" ? Color.FromHex("#dc3545") : Color.FromHex("#28a745"),

                        HorizontalOptions = LayoutOptions.FillAndExpand,

                    }, 1, num_row);
                    num_row++;
                }
            }

            // When the day has rows, the grid is wrapped in a rounded frame. Otherwise the else
            // branch shows a shared placeholder with a message.
            if (trigger)
            {
                var stack = new StackLayout();

                // Every panel of the week gets the same two recognizer instances. Swiping on any
                // day therefore reaches OnSwiped.
                stack.GestureRecognizers.Add(leftSwipeGesture);
                stack.GestureRecognizers.Add(rightSwipeGesture);

                var frame = new Frame
                {
                    CornerRadius = 10,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(10, 0, 10, 0),
                    Padding = 0,
                    HasShadow = false,
                    Content = grid,
                };

                frame.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["background_page_light"], (Color)Application.Current.Resources["background_page_dark"]);



                stack.Children.Add(frame);


                Stacks.Add(stack);
            }
            else
            {

                // The no-data panel still gets its own slot in Stacks, so later days keep their
                // index.
                var stack = new StackLayout();
                stack.Children.Add(AppSetting.GetStackPageNotLoad("Нет данных за этот день \uF119"));

                stack.GestureRecognizers.Add(leftSwipeGesture);
                stack.GestureRecognizers.Add(rightSwipeGesture);


                Stacks.Add(stack);
            }

        }

        /// <summary>
        /// Событие при нажатии на иконку календаря.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private async void Calendar_Tapped(object sender, EventArgs e)
        {
            // Sets the page's trigger field, not the local flag in SetContent. The Android popup
            // callback below redraws only while this flag is set, then clears it.
            trigger = true;
            // With no periods at all, the method shows an alert and returns before opening any
            // picker.
            Period[] Period = await AppSetting.Get.GetPeriod(false);
            if (Period.Length == 0)
            {
                await DisplayAlert("Ошибка", "Нет данных по учебным периодам", "ок");

                return;
            }

            // The current period is only used as a range for the picker. Its dates are overwritten
            // below with the span of all periods.
            var currentPeriod = await AppSetting.Get.GetCurrentPeriod();

            // When there is no current period, no picker is opened and the user sees an alert.
            if (currentPeriod != null && Period.Count() > 0)
            {
                // Moves the earliest period start back to the Monday of its week by subtracting
                // (DayOfWeek - 1) days. A Wednesday start (3) goes back 2 days to Monday. A Sunday
                // start (0) goes forward 1 day to the following Monday.
                currentPeriod.StartDate = Period.Min(x => x.StartDate).AddDays(-1 * (int)Period.Min(x => x.StartDate).DayOfWeek + 1).Date;
                // The end is the latest end of all periods, so the week list spans every period.
                currentPeriod.EndDate = Period.Max(x => x.EndDate);
            }
            else
            {
                if (Period.Count() > 0)
                {
                    await DisplayAlert("Ошибка", "Текущая дата не входит не в один период", "ок");
                }
                else
                {
                    await DisplayAlert("Ошибка", "Нет данных по учебным периодам", "ок");
                }

                return;
            }

            // Android uses a popup date picker. Other platforms use the platform action sheet with
            // one entry per week.
            if (Device.RuntimePlatform == "Android")
            {
                try
                {
                    // Shifts the global date by the gap between the highlighted tab and the date's
                    // own weekday index. The popup then opens on the day the user is looking at.
                    // For example, tab 5 with a stored Wednesday (3) adds 2 days.
                    int selIndexDay = indexTab;
                    int selWeekDay = PopUpDatePicker.Get.GetStartEndWeekIndx(AppSetting.selDatePicker.Date).Item4;
                    int res = selIndexDay - selWeekDay;
                    AppSetting.selDatePicker = AppSetting.selDatePicker.AddDays(res);
                    // The picker popup is pushed before the result subscription is made.
                    await PopupNavigation.Instance.PushAsync(new PopUpDatePicker());
                    // The popup result arrives through MessagingCenter under "PopUpData". Each tap
                    // on the calendar adds another Subscribe call for this page.
                    MessagingCenter.Subscribe<DatePicker>(this, "PopUpData", (DatePicker value) =>
                    {
                        var Begin_End_Date = PopUpDatePicker.Get.GetStartEndWeekIndx(value.Date);
                        var Current_Begin_End_Date = PopUpDatePicker.Get.GetStartEndWeekIndx(Begin_End_Date.Item3.Date);


                        // A new date outside the bounds worked out from the returned week's third
                        // item triggers a redraw. A date inside those bounds only moves the
                        // highlight.
                        if (value.Date < Current_Begin_End_Date.Item1.Date || value.Date > Current_Begin_End_Date.Item2.Date)
                        {
                            // SetDate is started here without await, so the highlight below runs
                            // before the new week has loaded.
                            if (trigger)
                            {
                                SetDate(AppSetting.selDatePicker.Date);
                                trigger = false;
                            }

                        }
                        // Highlights the picked weekday; the fourth item is used as the 1–7 day
                        // number.
                        ChangeDayIndicator(Begin_End_Date.Item4);
                    });
                }
                catch
                {
                }
            }
            else
            {
                //Все неделя формате *15 - 21 сентября* добавляем в массив по int,
                //потом при выборе недели преобразуем в DateTime
                DateTimeDictonary = new Dictionary<string, DateTime>();
                // Steps one week at a time from the Monday-aligned start. The last week is the one
                // that starts before EndDate.
                for (DateTime dateBeginPeriod = currentPeriod.StartDate; dateBeginPeriod < currentPeriod.EndDate; dateBeginPeriod = dateBeginPeriod.AddDays(7))
                {
                    //Нужно для корректного отображения Даты
                    string textBeginDay = dateBeginPeriod.AddDays(6).ToString("dd MMM", CultureInfo.GetCultureInfo("ru-RU"));

                    // When a week crosses a month boundary, both ends show the month name, for
                    // example "28 <month> - 04 <month>". Otherwise only the day number is shown at
                    // the start.
                    if (dateBeginPeriod.Date.Month != dateBeginPeriod.AddDays(6).Date.Month)
                    {
                        textBeginDay = dateBeginPeriod.ToString("dd MMM - ", CultureInfo.GetCultureInfo("ru-RU")) + textBeginDay;
                    }
                    else
                    {
                        textBeginDay = dateBeginPeriod.ToString("dd - ") + textBeginDay;
                    }


                    // The week that contains the current moment gets the " (Текущая)" suffix. Its
                    // key differs from the others, but it still maps to the same start date.
                    if (DateTime.Now >= dateBeginPeriod && DateTime.Now <= dateBeginPeriod.AddDays(6))
                    {
                        DateTimeDictonary.Add(textBeginDay + " (Текущая)", dateBeginPeriod);
                    }
                    else
                    {
                        DateTimeDictonary.Add(textBeginDay, dateBeginPeriod);
                    }

                }

                //Средствами платформы выводим ActionSheet с неделями.
                string action = await DisplayActionSheet("Выберите неделю:", "Отмена", null, DateTimeDictonary.Keys.ToArray());

                // DisplayActionSheet returns the cancel text or null when nothing is chosen, so
                // only a real week label reaches the lookup.
                if (action != null && action != "Отмена")
                {
                    // The stored value is a Monday, so SetDate loads that week and highlights
                    // Monday.
                    await SetDate(DateTimeDictonary[action]);
                }


            }
        }

        /// <summary>
        /// Выводит даты недели в XAMAL компонент (StackLayout)
        /// </summary>
        private void UpdateWeekTitle()
        {
            // Assumes CurrentWeekDates has at least seven entries, Monday at index 0 and Sunday at
            // index 6. A shorter list makes this throw, and SetDate's catch swallows the error.
            monday_data.Text = viewModel.CurrentWeekDates[0].Day.ToString();
            tuesday_data.Text = viewModel.CurrentWeekDates[1].Day.ToString();
            wednesday_data.Text = viewModel.CurrentWeekDates[2].Day.ToString();
            thursday_data.Text = viewModel.CurrentWeekDates[3].Day.ToString();
            friday_data.Text = viewModel.CurrentWeekDates[4].Day.ToString();
            saturday_data.Text = viewModel.CurrentWeekDates[5].Day.ToString();
            sunday_data.Text = viewModel.CurrentWeekDates[6].Day.ToString();
        }

        /// <summary>
        /// Обработка нажатия на понедельник (открывает понедельник и пролистывает к нему страницу)
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void Monday_Tapped(object sender, EventArgs e)
        {
            // Each day handler passes a fixed number from 1 to 7 that matches the order of the
            // panels in Stacks.
            ChangeDayIndicator(1);
        }

        /// <summary>
        /// Обработка нажатия на вторник (открывает вторник и пролистывает к нему страницу)
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void Tuesday_Tapped(object sender, EventArgs e)
        {
            ChangeDayIndicator(2);
        }

        /// <summary>
        /// Обработка нажатия на среду (открывает среду и пролистывает к ней страницу)
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void Wednesday_Tapped(object sender, EventArgs e)
        {
            ChangeDayIndicator(3);
        }

        /// <summary>
        /// Обработка нажатия на четверг (открывает четверг и пролистывает к нему страницу)
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void Thursday_Tapped(object sender, EventArgs e)
        {
            ChangeDayIndicator(4);
        }

        /// <summary>
        /// Обработка нажатия на пятницу (открывает пятницу и пролистывает к нему страницу)
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void Friday_Tapped(object sender, EventArgs e)
        {
            ChangeDayIndicator(5);
        }

        /// <summary>
        /// Обработка нажатия на субботу (открывает субботу и пролистывает к нему страницу)
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void Saturday_Tapped(object sender, EventArgs e)
        {
            ChangeDayIndicator(6);
        }


        /// <summary>
        /// Обработка нажатия на Воскресение (открывает воскресение и пролистывает к нему страницу)
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void Sunday_Tapped(object sender, EventArgs e)
        {
            ChangeDayIndicator(7);
        }

        /// <summary>
        /// Выделяет индекатор дня в зависимости от выбранного
        /// </summary>
        /// <param name="dayNumber">Принимает число 1-7, день</param>
        private void ChangeDayIndicator(int dayNumber)
        {

            // All seven day cells are first reset to the unselected, theme-dependent colours. Only
            // the chosen one is then recoloured, so exactly one day stays highlighted for any
            // value from 1 to 7.
            monday_frame.BackgroundColor = Color.Transparent;
            monday_day.TextColor = Color.Gray;
            monday_data.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["skud_data_text_light"], (Color)Application.Current.Resources["skud_data_text_dark"]);

            tuesday_frame.BackgroundColor = Color.Transparent;
            tuesday_day.TextColor = Color.Gray;
            tuesday_data.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["skud_data_text_light"], (Color)Application.Current.Resources["skud_data_text_dark"]);

            wednesday_frame.BackgroundColor = Color.Transparent;
            wednesday_day.TextColor = Color.Gray;
            wednesday_data.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["skud_data_text_light"], (Color)Application.Current.Resources["skud_data_text_dark"]);

            thursday_frame.BackgroundColor = Color.Transparent;
            thursday_day.TextColor = Color.Gray;
            thursday_data.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["skud_data_text_light"], (Color)Application.Current.Resources["skud_data_text_dark"]);

            friday_frame.BackgroundColor = Color.Transparent;
            friday_day.TextColor = Color.Gray;
            friday_data.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["skud_data_text_light"], (Color)Application.Current.Resources["skud_data_text_dark"]);

            saturday_frame.BackgroundColor = Color.Transparent;
            saturday_day.TextColor = Color.Gray;
            saturday_data.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["skud_data_text_light"], (Color)Application.Current.Resources["skud_data_text_dark"]);

            sunday_frame.BackgroundColor = Color.Transparent;
            sunday_day.TextColor = Color.Gray;
            sunday_data.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["skud_data_text_light"], (Color)Application.Current.Resources["skud_data_text_dark"]);

            // A value outside 1–7 highlights nothing. The Stacks lookup below would also fail for
            // it.
            switch (dayNumber)
            {
                case 1:
                    monday_frame.BackgroundColor = Color.FromHex("#045772");
                    monday_day.TextColor = Color.LightGray;
                    monday_data.TextColor = Color.White;
                    break;
                case 2:
                    tuesday_frame.BackgroundColor = Color.FromHex("#045772");
                    tuesday_day.TextColor = Color.LightGray;
                    tuesday_data.TextColor = Color.White;
                    break;
                case 3:
                    wednesday_frame.BackgroundColor = Color.FromHex("#045772");
                    wednesday_day.TextColor = Color.LightGray;
                    wednesday_data.TextColor = Color.White;
                    break;
                case 4:
                    thursday_frame.BackgroundColor = Color.FromHex("#045772");
                    thursday_day.TextColor = Color.LightGray;
                    thursday_data.TextColor = Color.White;
                    break;
                case 5:
                    friday_frame.BackgroundColor = Color.FromHex("#045772");
                    friday_day.TextColor = Color.LightGray;
                    friday_data.TextColor = Color.White;
                    break;
                case 6:
                    saturday_frame.BackgroundColor = Color.FromHex("#045772");
                    saturday_day.TextColor = Color.LightGray;
                    saturday_data.TextColor = Color.White;
                    break;
                case 7:
                    sunday_frame.BackgroundColor = Color.FromHex("#045772");
                    sunday_day.TextColor = Color.LightGray;
                    sunday_data.TextColor = Color.White;
                    break;
            }
            // Requires Stacks to be filled, which SetDate does. A dayNumber of 0, or one larger
            // than the number of panels, throws here.
            scrollView.Content = Stacks[dayNumber - 1];

            indexTab = dayNumber;

            // Moves the global date within its week to the chosen day. For example, with Wednesday
            // stored (index 3), tapping Saturday (6) adds 3 days, and the later header and swipe
            // logic use that date.
            int selWeekDay = PopUpDatePicker.Get.GetStartEndWeekIndx(AppSetting.selDatePicker.Date).Item4;
            int res = dayNumber - selWeekDay;
            AppSetting.selDatePicker = AppSetting.selDatePicker.AddDays(res);

            // The base size is scaled down by the font scale and 2 is added. A scale of 1 gives
            // 20, a scale of 2 gives 11.
            month_label.FontSize = 18 / AppSetting.Get.GetFontScale() + 2;
            month_label.Text = AppSetting.selDatePicker.ToString("MMMM", CultureInfo.GetCultureInfo("ru-RU")).ToTitleCase();
            year_label.FontSize = 18 / AppSetting.Get.GetFontScale() + 2;
            year_label.Text = AppSetting.selDatePicker.ToString("yyyy", CultureInfo.GetCultureInfo("ru-RU"));

        }

        #endregion

        #region События страницы

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            AppSetting.Get.SendLog("Страница-Проходы");

            // Every time the page appears, the stored date's week is reloaded and rebuilt, so
            // returning to the page shows fresh data.
            await SetDate(AppSetting.selDatePicker.Date);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removes the first SkudPage found in the navigation stack, matched by type name, once
            // this page stops being visible. That may be this instance or an earlier one. The loop
            // breaks right after RemovePage, so the stack is not enumerated again after it
            // changes.
            foreach (var item in Navigation.NavigationStack)
            {
                if (item.GetType().Name == "SkudPage")
                {
                    Navigation.RemovePage(item);
                    break;
                }
            }
        }

        /// <summary>
        /// Определяем выбех недели назад
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private async void WeekBack_Tapped(object sender, EventArgs e)
        {
            var period = await AppSetting.Get.GetPeriod(false);
            if (period.Count() > 0)
            {
                // The first period's start is taken as the lower bound, which relies on the list's
                // order. The check is made before moving, so one step back can still land up to 7
                // days before that start.
                var minPeriod = period[0].StartDate.Date;

                if (AppSetting.selDatePicker.Date >= minPeriod)
                {
                    await SetDate(AppSetting.selDatePicker.Date.AddDays(-7));
                }
            }
        }

        /// <summary>
        /// Определяем выбех недели вперед
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private async void WeekForth_Tapped(object sender, EventArgs e)
        {
            var period = await AppSetting.Get.GetPeriod(false);
            if (period.Count() > 0)
            {
                // The last period's end is taken as the upper bound. Like the back arrow, the
                // check comes before the 7-day step, so the result can land past that end.
                var maxPeriod = period[period.Count() - 1].EndDate.Date;

                if (AppSetting.selDatePicker.Date <= maxPeriod)
                {
                    await SetDate(AppSetting.selDatePicker.Date.AddDays(7));

                }
            }
        }

        /// <summary>
        /// Обработка свайпов
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnSwiped(object sender, SwipedEventArgs e)
        {
            // Periods are fetched on every swipe. An empty list makes both directions do nothing.
            var period = await AppSetting.Get.GetPeriod(false);

            switch (e.Direction)
            {
                // A swipe to the right goes back one day. SetDate rebuilds the whole week even
                // when the new day falls in the same week.
                case SwipeDirection.Right:

                    if (period.Count() > 0)
                    {
                        var minPeriod = period[0].StartDate.Date;

                        if (AppSetting.selDatePicker.Date >= minPeriod)
                        {
                            await SetDate(AppSetting.selDatePicker.Date.AddDays(-1));
                        }
                    }

                    break;
                // A swipe to the left goes forward one day and uses the same check-then-step bound
                // as the week-forward arrow.
                case SwipeDirection.Left:
                    if (period.Count() > 0)
                    {
                        var maxPeriod = period[period.Count() - 1].EndDate.Date;

                        if (AppSetting.selDatePicker.Date <= maxPeriod)
                        {
                            await SetDate(AppSetting.selDatePicker.Date.AddDays(1));
                        }
                    }
                    break;
            }
        }



        #endregion

    }
}
