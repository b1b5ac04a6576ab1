/*
 * Builds a week view of lessons from a QuabetecModel: the constructor creates the model and
 * subscribes to its PropertyChanged. When IsBusy goes false, SetDate stores the selected date,
 * loads that week into the model, fills the seven day-number labels and rebuilds one StackLayout
 * per day into Stacks. The dropdown hands page switching to MainPage by index. The mark helpers
 * turn a mark string into a card frame whose color comes from cardColor, and a slash-separated
 * pair of marks gets a two-stop gradient.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using MobileApp.ViewModels;
using System.Globalization;
using MobileApp.Effects;
using MobileApp.Controls;
using CustomFrame = MobileApp.Controls.CustomFrame;
using CornerRadius = MobileApp.Controls.CornerRadius;
using static MobileApp.Entity;
using Microcharts.Forms;
using Microcharts;
using SkiaSharp;
using MobileApp.Models;
using Button = Xamarin.Forms.Button;
using Xamarin.Forms.PancakeView;
using CardView = MobileApp.Controls.CustomFrame;
using MobileApp.Helpers;
using static Xamarin.Forms.Internals.GIFBitmap;
using Rg.Plugins.Popup.Extensions;

#nullable enable

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuabetecPage : ContentPage
    {
        /// <summary>
        /// One StackLayout per day group, in date order. It is cleared and refilled on every
        /// CreatePageContent call.
        /// </summary>
        List<StackLayout> Stacks = new List<StackLayout>();
        QuabetecModel viewModel;
        Dictionary<string, DateTime> DateTimeDictonary;
        private List<string> pageItems = new List<string>();
       
        bool IsLoadHomework;

        /// <summary>
        /// Set by CreateEmptyPage for Saturday and Sunday. While it is true, IsLoad turning false
        /// makes the model reload from the gateway. It is reset whenever IsBusy turns false.
        /// </summary>
        bool isLoadFail = false;
        int indexTab = 0;
        Lesson firstTimeLesson;

        public bool trigger;
        private static string PrevLessonId;
       
        /// <summary>
        /// "Fiveball" passes marks through as 1–5 or "H". Any other value makes GetColorKeyword
        /// read marks as integers and band them.
        /// </summary>
        private string MarkType = "Fiveball";

        /// <summary>
        /// The keys are exactly the values GetColorKeyword can return ("H", "1" to "5" and ""), so
        /// indexing with its result always finds an entry. Unrecognized marks land on "" and show
        /// white.
        /// </summary>
        private Dictionary<string, Color> cardColor = new Dictionary<string, Color>
        {
            { "H", Color.FromHex("#d3d3d3") },
            { "1", Color.FromHex("#ffb6c1") },
            { "2", Color.FromHex("#ffb6c1") },
            { "3", Color.FromHex("#f0e68c") },
            { "4", Color.FromHex("#87ceeb") },
            { "5", Color.FromHex("#98fb98") },
            { "", Color.White }
        };
        string homework;
        string late;
        private int pId;
        private string showPresence;
        private StackLayout stackMyFiles;

        /// <summary>
        /// Both recognizers are shared by every day StackLayout and both route to OnSwiped, which
        /// reads the direction from the event.
        /// </summary>
        SwipeGestureRecognizer leftSwipeGesture = new SwipeGestureRecognizer { Direction = SwipeDirection.Left, Threshold = 20 };
        SwipeGestureRecognizer rightSwipeGesture = new SwipeGestureRecognizer { Direction = SwipeDirection.Right, Threshold = 20 };

        public QuabetecPage()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it reads the named XAML elements
            // month_label, year_label and dropdown.
            InitPage();
        }

        private void InitPage()
        {

            // The binding context and the field refer to the same model instance. The handler is
            // attached before anything can start a load, so no IsBusy change is missed.
            BindingContext = viewModel = new QuabetecModel();
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
            leftSwipeGesture.Swiped += OnSwiped;
            rightSwipeGesture.Swiped += OnSwiped;

            // With a font scale of 1 this gives 18 / 1 + 2 = 20. A larger scale shrinks the base
            // part but never drops below 2.
            month_label.FontSize = 18 / AppSetting.Get.GetFontScale() + 2;
            // The month name is formatted in ru-RU culture, then title-cased.
            month_label.Text = AppSetting.selDatePicker.ToString("MMMM", CultureInfo.GetCultureInfo("ru-RU")).ToTitleCase();

            year_label.FontSize = 18 / AppSetting.Get.GetFontScale() + 2;
            year_label.Text = AppSetting.selDatePicker.ToString("yyyy", CultureInfo.GetCultureInfo("ru-RU"));

            InitDropDown();
        }
    
        private void InitDropDown()
        {

            // The list order fixes the index passed to QuabetecChangePage: diary 0, report card 1,
            // attendance 2, final marks 3.
            pageItems.Add("Дневник");

            pageItems.Add("Табель");

            pageItems.Add("Посещаемость");

            pageItems.Add("Итоговые");

            dropdown.ItemsSource = pageItems;

            // The saved index is restored before ItemSelected is subscribed, so restoring it does
            // not trigger a page switch.
            dropdown.SelectedIndex = MainPage.Get.dropdownIndex;
            dropdown.ItemSelected += OnDropdownSelected;
        }

        private void OnDropdownSelected(object sender, ItemSelectedEventArgs e)
        {
            // Switching only happens while the page has a navigation stack.
            if (Navigation.NavigationStack.Count != 0)
            {
                MainPage.Get.QuabetecChangePage(e.SelectedIndex);
            }

        }

        private async void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Two independent checks. A failed weekend load (isLoadFail) retries from the gateway
            // once IsLoad clears.
            if (e.PropertyName == "IsLoad" && !(sender as QuabetecModel).IsLoad && isLoadFail)
            {
                await viewModel.LoadFromGetawey();
            }

            if (e.PropertyName == "IsBusy" && !(sender as QuabetecModel).IsBusy)
            {
                isLoadFail = false;
                // Rebuilds the view for the currently selected date whenever loading finishes.
                await SetDate(AppSetting.selDatePicker.Date);
            }
        }

        /// <summary>
        /// Steps run in order: store the date, load the week, set the labels, rebuild the days. Any
        /// exception is swallowed, so a failure keeps the results of the steps that already ran.
        /// </summary>
        private async Task SetDate(DateTime dateTime)
        {
            try
            {
                AppSetting.selDatePicker = dateTime;

                // Item1 of the tuple from GetStartEndWeekIndx is the week start index the model
                // uses to select the week.
                await viewModel.SetModelWeek(PopUpDatePicker.Get.GetStartEndWeekIndx(dateTime).Item1);
                UpdateWeekTitle();
                await CreatePageContent();

            }
            catch (Exception ex)
            {

            }

        }

        private void UpdateWeekTitle()
        {
            // Indices 0 to 6 map Monday to Sunday, so CurrentWeekDates needs at least seven
            // entries. Fewer throws into SetDate's catch, and the days are not rebuilt.
            monday_data.Text = viewModel.CurrentWeekDates[0].Day.ToString();
            tuesday_data.Text = viewModel.CurrentWeekDates[1].Day.ToString();
            wednesday_data.Text = viewModel.CurrentWeekDates[2].Day.ToString();
            thursday_data.Text = viewModel.CurrentWeekDates[3].Day.ToString();
            friday_data.Text = viewModel.CurrentWeekDates[4].Day.ToString();
            saturday_data.Text = viewModel.CurrentWeekDates[5].Day.ToString();
            sunday_data.Text = viewModel.CurrentWeekDates[6].Day.ToString();
        }

        private async Task CreatePageContent()
        {
            int numberDay = 0;

            Stacks.Clear();
            // A missing ShowPresence row or a null value falls back to "true".
            var showPresenceConfig = await AppSetting.Get.dbClassAsync.Table<AppSettings>().FirstOrDefaultAsync(p => p.Title == "ShowPresence");
            showPresence = showPresenceConfig?.Value ?? "true";
            try
            {
                if (viewModel.Data.Count > 0)
                {
                    // Groups are processed by date, so Stacks[0] is the earliest day.
                    foreach (var group in viewModel.Data.OrderBy(x => x.Name.Date))
                    {
                        StackLayout stackLayout = new StackLayout();
                        stackLayout.GestureRecognizers.Add(leftSwipeGesture);
                        stackLayout.GestureRecognizers.Add(rightSwipeGesture);
                        var tapGestureRecognizer = new TapGestureRecognizer
                        {
                            NumberOfTapsRequired = 1,
                        };
                        tapGestureRecognizer.Tapped += Handle_Tapped;
                        stackLayout.GestureRecognizers.Add(tapGestureRecognizer);

                        scrollView.Scrolled += Handle_Tapped;

                        // Any calendar entry for this date except a "Preholiday" one replaces the
                        // lessons with a placeholder. Pre-holiday days fall through and show
                        // lessons as usual.
                        var dayType = viewModel.Calendars?.FirstOrDefault(x => x.CalendarDate.Date == group.Name.Date);

                        if (dayType != null && dayType.DateTypeKeyword != "Preholiday")
                        {
                            CreateEmptyPage(dayType, group, stackLayout);
                            Stacks.Add(stackLayout);
                            continue;
                        }

                        if (group.MyItem.Count == 0)
                        {
                            // This lookup compares CalendarDate itself, not its Date part, so it
                            // matches only when the entry has no time of day.
                            var dayText = viewModel.Calendars?.FirstOrDefault(x => x.CalendarDate == group.Name.Date);
                            CreateEmptyPage(dayText, group, stackLayout);
                            Stacks.Add(stackLayout);
                            continue;
                        }

                        foreach (var scheduleToWeek in group.MyItem)
                        {
                            // The earliest lesson of the day is found by DateTime, then by bell
                            // start time. It is assigned before each SchAsync call.
                            firstTimeLesson = group.MyItem.OrderBy(u => u.DateTime).ThenBy(u => u?.Schedule?.Bell?.StartTime).FirstOrDefault()?.Lesson;
                            // Lesson frames are appended in MyItem order, not in the sorted order
                            // used above.
                            var lessonFrame = await SchAsync(scheduleToWeek);
                            stackLayout.Children.Add(lessonFrame);
                        }
                        

                        Stacks.Add(stackLayout);
                        numberDay++;
                    }

                    try
                    {
                        // DayOfWeek gives Sunday as 0, so it is remapped to 7, making Monday 1
                        // through Sunday 7.
                        int numDayOfWeek = (int)AppSetting.selDatePicker.DayOfWeek;
                        if (numDayOfWeek == 0) numDayOfWeek = 7;
                        ChangeDayIndicator(numDayOfWeek);
                    }
                    catch (Exception)
                    {

                    }
                    return;
                }

                do
                {
                    numberDay++;
                }
                while (numberDay < 7);

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Convenience overload that uses the date's weekday.
        /// </summary>
        private string GetBellForDay(Bell bell, DateTime dateTime)
        {
            return GetBellForDay(bell, dateTime.DayOfWeek);
        }

        private string GetBellForDay(Bell bell, DayOfWeek dayOfWeek)
        {
            // Tuesday to Friday use their day-specific bell times when set and fall back to
            // StartTime otherwise. Monday, Saturday and Sunday always use StartTime.
            var dayStartTime = dayOfWeek switch
            {
                DayOfWeek.Friday => bell?.StartDateFriday ?? bell?.StartTime,
                DayOfWeek.Tuesday => bell?.StartDateTuesday ?? bell?.StartTime,
                DayOfWeek.Wednesday => bell?.StartDateWednesday ?? bell?.StartTime,
                DayOfWeek.Thursday => bell?.StartDateThursday ?? bell?.StartTime,
                _ => bell?.StartTime,
            };

            // End times follow the same fallback rules as start times.
            var dayEndTime = dayOfWeek switch
            {
                DayOfWeek.Friday => bell?.EndDateFriday ?? bell?.EndTime,
                DayOfWeek.Tuesday => bell?.EndDateTuesday ?? bell?.EndTime,
                DayOfWeek.Wednesday => bell?.EndDateWednesday ?? bell?.EndTime,
                DayOfWeek.Thursday => bell?.EndDateThursday ?? bell?.EndTime,
                _ => bell?.EndTime
            };

            // A null bell or missing times give "00:00 - 00:00". Example: on Friday with
            // StartDateFriday null, StartTime 08:30 and EndDateFriday 09:10, the result is "08:30
            // - 09:10". The hh format shows only the hours component, so any days part is dropped.
            var timeString = (dayStartTime ?? TimeSpan.Zero).ToString(@"hh\:mm") + " - " + (dayEndTime ?? TimeSpan.Zero).ToString(@"hh\:mm");

            return timeString;
        }

        private void CreateEmptyPage(Entity.Calendar? dayType, Grouping<DateTime, ScheduleToWeek> group, StackLayout stackLayout)
        {
            string textEmpty = string.Format("Нет данных \uF119");

            // Sunday (0) and Saturday get the day-off text and flag a load failure, which drives
            // the gateway retry in ViewModel_PropertyChanged.
            if ((int)group.Name.DayOfWeek == 0 || group.Name.DayOfWeek == DayOfWeek.Saturday)
            {
                textEmpty = "Выходной";
                isLoadFail = true;
            }

            // A calendar day-type title, when present, overrides both the default and the weekend
            // text.
            textEmpty = dayType?.DayType?.Title ?? textEmpty;

            stackLayout.Children.Add(AppSetting.GetStackPageNotLoad(textEmpty));
        }

        /// <summary>
        /// Shared by day taps and scroll events. It walks the scroll content's children and reaches
        /// each tooltip target through a fixed layout path: the Grid's third child, that
        /// StackLayout's first Frame, and the second child of the Frame's Grid.
        /// </summary>
        void Handle_Tapped(object sender, EventArgs e)
        {
            var content = scrollView.Content as StackLayout;
            if (content != null)
            {
                foreach (var view in content.Children)
                {
                    var tooltipElement = ((((view as Grid)?.Children[2] as StackLayout)?.Children[0] as Frame)?.Content as Grid)?.Children[1];
                    if (tooltipElement != null && TooltipEffect.GetHasTooltip(tooltipElement))
                    {
                        // Turning the tooltip off, clearing the effects and turning it back on
                        // re-attaches a fresh tooltip effect to the element.
                        TooltipEffect.SetHasTooltip(tooltipElement, false);
                        tooltipElement.Effects.Clear();
                        TooltipEffect.SetHasTooltip(tooltipElement, true);
                    }
                }
            }
        }

        /// <summary>
        /// Clears first so repeated calls do not stack duplicate entries. The hidden label carries
        /// prevId inside the view tree next to the file list. stackMyFiles must already be
        /// assigned.
        /// </summary>
        private void PrepFilesStack(string prevId)
        {
            stackMyFiles.Children.Clear();

            stackMyFiles.Children.Add(new Label() { Text = "Ваши файлы:", TextColor = Color.Gray, FontSize = 14, FontAttributes = FontAttributes.Bold });
            stackMyFiles.Children.Add(new Label { Text = prevId, IsVisible = false });
            stackMyFiles.Children.Add(addUserFiles());
            stackMyFiles.Children.Add(GetAddFilesLabel());
        }

        /// <summary>
        /// A thin full-width separator, 1 unit high, with 10 units of space above and below.
        /// </summary>
        private BoxView GrayLine()
        {
            return new BoxView
            {
                BackgroundColor = Color.Gray,
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 10, 0, 10)
            };
        }
        public CustomFrame GetColorMarks(string mark)
        {
            CustomFrame frame;
            // A slash after the first character means two marks. A leading slash ("/5") fails the
            // > 0 test and takes the single-color branch, where it maps to "" and white under
            // Fiveball.
            if (mark.IndexOf("/") > 0)
            {
                var index = mark.IndexOf("/");
                var mark1 = mark.Substring(0, index);
                var mark2 = string.Empty;
                // With two or more slashes, only the text between the first and last slash is
                // used. For "3/4/5": index = 1, last = 3, so mark2 = Substring(2, 1) = "4". For
                // "5/4", mark2 is "4", and the frame fades from green to blue.
                if (index < mark.LastIndexOf("/"))
                {
                    mark2 = mark.Substring(index + 1, mark.LastIndexOf("/") - index - 1);
                }
                else
                {
                    mark2 = mark.Substring(index + 1);
                }
                frame = new CustomFrame()
                {
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HasShadow = false,
                    CornerRadius = new CornerRadius(0, 5, 10, 0),
                    Padding = new Thickness(20, 0, 20, 5),
                    Margin = new Thickness(15, 0, 0, 15),
                    Background = new LinearGradientBrush
                    {
                        EndPoint = new Point(1, 0),
                        GradientStops = {
                                    new GradientStop{ Color = cardColor[GetColorKeyword(mark1)], Offset = 0.1f },
                                    new GradientStop{ Color = cardColor[GetColorKeyword(mark2)], Offset = 1f }
                            }
                    }
                };
            }
            else
            {
                frame = new CustomFrame()
                {
                    BackgroundColor = cardColor[GetColorKeyword(mark)],
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HasShadow = false,
                    CornerRadius = new CornerRadius(0, 5, 10, 0),
                    Padding = new Thickness(20, 0, 20, 5),
                    Margin = new Thickness(15, 0, 0, 15),
                };
            }
            return frame;
        }

        /// <summary>
        /// Maps a mark to a cardColor key. Under Fiveball, "H" and "1" to "5" pass through
        /// unchanged and anything else becomes "".
        /// </summary>
        public string GetColorKeyword(string Mark)
        {
            var color = "";
            if (MarkType == "Fiveball")
            {
                switch (Mark)
                {
                    case "H":
                        color = "H";
                        break;
                    case "1":
                        color = "1";
                        break;
                    case "2":
                        color = "2";
                        break;
                    case "3":
                        color = "3";
                        break;
                    case "4":
                        color = "4";
                        break;
                    case "5":
                        color = "5";
                        break;
                    default:
                        color = "";
                        break;
                }
            }
            else
            {
                if (Mark == "H")
                {
                    color = "H";
                }
                else
                {
                    // The numeric branch requires an integer string, because int.Parse throws on
                    // anything else. Bands: 85 → "5", 60 → "4", 45 → "3", 39 → "2", 10 → "1".
                    var m = int.Parse(Mark);
                    if (m >= 80) color = "5";
                    else if (m >= 60) color = "4";
                    else if (m >= 40) color = "3";
                    else if (m >= 20) color = "2";
                    else color = "1";

                }
            }

            return color;
        }

    }
}
