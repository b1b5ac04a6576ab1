/*
 * Code-behind for a statistics page that draws charts from a ChartsModel view model and offers a
 * choice of period. The constructor binds the view model, starts a background fetch of the current
 * period, fills the profile header and subscribes to the model's property changes. When the model
 * sets one of its load flags to true, the handler queues the matching Fill method on the main
 * thread, and that method turns the model's collections into Microcharts entries or a placeholder
 * label. The toolbar handler lets the user pick another period, stores it in the view model and
 * reloads through MyOnAppearing with that period's start and end dates.
 */
using static MobileApp.Entity;
using MobileApp.ViewModels;
using Plugin.Connectivity;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using Microcharts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartsPage : ContentPage
    {
        /// <summary>
        /// Chart entry lists are fields; each Fill method appends to them, and MyOnAppearing clears
        /// them before every load.
        /// </summary>
        private ChartsModel viewModel;
        private List<ChartEntry> period_average_entries = new List<ChartEntry>();
        private List<ChartEntry> disc_absences_entries = new List<ChartEntry>();
        /// <summary>
        /// The pupil and department lists get one entry each per departmentAndUserAverge item in
        /// FillAvgDep, so the two radar charts always have the same number of points in the same
        /// order.
        /// </summary>
        private List<ChartEntry> discipline_averages_pupil_entries = new List<ChartEntry>();
        private List<ChartEntry> discipline_averages_department_entries = new List<ChartEntry>();
        /// <summary>
        /// Twelve colours for the discipline absences donut; FillAbsDis cycles through them by
        /// index, so a thirteenth discipline reuses the first colour.
        /// </summary>
        private SKColor[] absence_colors =
            {
                new SKColor(144, 213, 133),
                new SKColor(104, 185, 192),
                new SKColor(38, 100, 136),
                new SKColor(243, 127, 100),
                new SKColor(218, 191, 150),
                new SKColor(143, 151, 164),
                new SKColor(66, 72, 86),
                new SKColor(243, 193, 81),
                new SKColor(209, 95, 226),
                new SKColor(95, 109, 226),
                new SKColor(183, 203, 104),
                new SKColor(208, 119, 119)
            };

        public ChartsPage()
        {
            InitializeComponent();
            // The view model is both the binding context and the field used by every Fill method,
            // so they read the same instance the bindings show.
            BindingContext = viewModel = new ChartsModel();

            // The task is not awaited, so the constructor goes on to FillProfile and the
            // subscription without waiting for the period to arrive; the result is written to
            // viewModel.myCurrentPeriod from a thread-pool thread.
            _ = System.Threading.Tasks.Task.Run(async () => { await GetCurrentPeriod(); });

            // FillProfile sets the period label only if myCurrentPeriod is already non-null at
            // this moment.
            FillProfile();
            // Only changes raised after this subscription trigger a Fill method; a flag set to
            // true before this line causes no drawing.
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        private async System.Threading.Tasks.Task GetCurrentPeriod()
        {
            viewModel.myCurrentPeriod = await AppSetting.Get.GetCurrentPeriod();
        }

        /// <summary>
        /// Each load flag is checked by name and only a change to true starts drawing; a change to
        /// false does nothing. The Fill methods are marshalled with BeginInvokeOnMainThread because
        /// the change may be raised off the UI thread and Xamarin.Forms views must be changed on
        /// the main thread.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AvgDepLoad")
            {
                if (viewModel.AvgDepLoad)
                {
                    Device.BeginInvokeOnMainThread(() => FillAvgDep());
                }
            }
            if (e.PropertyName == "AbsencesDisciplineLoad")
            {
                if (viewModel.AbsencesDisciplineLoad)
                {
                    Device.BeginInvokeOnMainThread(() => FillAbsDis());
                }
            }
            if (e.PropertyName == "AbsencesThemeLoad")
            {
                if (viewModel.AbsencesThemeLoad)
                {
                    Device.BeginInvokeOnMainThread(() => FillAbsTheme());
                }
            }
            if (e.PropertyName == "AvgLoad")
            {
                if (viewModel.AvgLoad)
                {
                    Device.BeginInvokeOnMainThread(() => FillAvgPeriod());
                }
            }
            if (e.PropertyName == "OtherDataLoad")
            {
                if (viewModel.OtherDataLoad)
                {
                    // One flag drives two separate main-thread calls, both for the remaining
                    // statistics.
                    Device.BeginInvokeOnMainThread(() => FillStat());
                    Device.BeginInvokeOnMainThread(() => WorstBestMarks());
                }
            }
        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            var curPeriod = await AppSetting.Get.GetCurrentPeriod();
            // A null result means no period was found for the current date, so the user is told
            // and no list is shown.
            if (curPeriod == null)
            {
                await DisplayAlert("Ошибка", "Текущая дата не входит не в один период", "ок");
                return;
            }
            // Keys are what the action sheet shows, values are the short titles. Add throws on a
            // duplicate key, so two periods with the same title would end the handler with an
            // exception.
            Dictionary<string, string> DateTimeDictonary = new Dictionary<string, string>();

            var Period = await AppSetting.Get.GetPeriod(false);

            string currentString = " [Текущий]";

            // Only periods whose end date is not later than the current period's end date are
            // offered. For example, with three periods where the second is current, the first two
            // are listed and the second is shown with the " [Текущий]" suffix.
            foreach (var item in Period)
            {
                if (curPeriod.EndDate >= item.EndDate)
                    DateTimeDictonary.Add(item == curPeriod ? $"{item.Title}{currentString}" : item.Title, item.ShortTitle);
            }

            var actionSheetResult = await App.Current.MainPage.DisplayActionSheet("Выберите период:", "Отмена", null, DateTimeDictonary.Keys.ToArray());
            // DisplayActionSheet returns the cancel text or null when nothing is chosen; both
            // leave the page as it is.
            if (actionSheetResult != null && actionSheetResult != "Отмена")
            {
                // The suffix is removed so that the text matches Period titles again; if several
                // periods share a title, FirstOrDefault takes the first one.
                var periodTitle = actionSheetResult.Replace(currentString, "");
                var resultPeriod = Period.FirstOrDefault(p => p.Title == periodTitle);
                if (resultPeriod != null)
                {
                    viewModel.myCurrentPeriod = resultPeriod;
                    MyOnAppearing(resultPeriod.StartDate, resultPeriod.EndDate);
                }
            }
        }

        private void FillAbsTheme()
        {
            // Column 0 takes the remaining width and column 1 sizes to its content, so the date
            // sits on the right and the discipline name fills the rest.
            Grid theme_absences_grid = new Grid() { RowSpacing = 0, Padding = new Thickness(10, 10, 10, 0) };
            theme_absences_grid.ColumnDefinitions = new ColumnDefinitionCollection()
            {
                new ColumnDefinition () { Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition () { Width = GridLength.Auto }
            };

            if (viewModel.theme_absences.Any())
            {
                int theme_counter = 0;
                Color textColor = Color.FromRgb(148, 148, 148);

                viewModel.theme_absences.ForEach(x =>
                {
                    Label dis_name = new Label() { Text = x.DisciplineName, TextColor = textColor, TextDecorations = TextDecorations.Underline, Margin = 0 };
                    Label lesson_date = new Label() { Text = x.LessonStartTime.ToString("dd.MM"), TextColor = textColor, Margin = 0 };
                    Label theme_label = new Label() { Text = x.Theme, TextColor = textColor, Margin = new Thickness(0, 5, 40, 20) };

                    // Each absence uses two rows: row 2k holds the discipline name and date, and
                    // row 2k+1 holds the theme across both columns. For example, the third item
                    // (theme_counter 2) fills rows 4 and 5.
                    theme_absences_grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    theme_absences_grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    theme_absences_grid.Children.Add(dis_name, 0, theme_counter * 2);
                    theme_absences_grid.Children.Add(lesson_date, 1, theme_counter * 2);
                    theme_absences_grid.Children.Add(theme_label, 0, theme_counter * 2 + 1);
                    Grid.SetColumnSpan(theme_label, 2);
                    theme_counter++;

                });
            }
            else
            {
                string text;
                // The empty-list text depends on AppSetting.activeNetwork: with a network it says
                // no absences were found, and without one it reports no connection.
                if (AppSetting.activeNetwork == true)
                {
                    text = "За выбранный период пропуски не найдены\n";
                }
                else text = "Отсутствует подключение к сети\n";

                theme_absences_grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                Label noAbsences = new Label() { Text = text, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, TextColor = Color.FromRgb(148, 148, 148) };
                theme_absences_grid.Children.Add(noAbsences, 0, 0);
                Grid.SetColumnSpan(noAbsences, 2);
            }

            // A new grid is added on each call; MyOnAppearing clears the stack before every load.
            theme_absences_stack.Children.Add(theme_absences_grid);
            // The loader is hidden in both branches, after the grid or the placeholder has been
            // added.
            loader.IsVisible = false;

        }
        private void FillAvgDep()
        {
            // The chart views are made visible first; the else branch hides them again and shows
            // the placeholder.
            discipline_averages_charts_nomarks.IsVisible = false;
            discipline_averages_charts.IsVisible = true;
            avglb_student.IsVisible = true;
            avglb_class.IsVisible = true;
            if (viewModel.departmentAndUserAverge.Any() && viewModel.departmentAndUserAverge.Any())
            {
                // Averages are scaled by ten and truncated to int, so 4.56 becomes 45; this
                // matches MaxValue 50 on the radar charts. A zero average gets an empty value
                // label.
                viewModel.departmentAndUserAverge.ForEach(x => discipline_averages_pupil_entries.Add(new ChartEntry((int)(x.AvgMarkPupil * 10))
                {
                    Color = SKColor.Parse("#266488"),
                    Label = x.GetName(),
                    ValueLabel = x.AvgMarkPupil == 0 ? "" : x.AvgMarkPupil.ToString()
                }));

                // Department entries have blank labels, so discipline names and values come only
                // from the pupil chart.
                viewModel.departmentAndUserAverge.ForEach(x => discipline_averages_department_entries.Add(new ChartEntry((int)(x.AvgMarkDepartment * 10))
                {
                    Color = SKColor.Parse("#90D585"),
                    Label = " ",
                    ValueLabel = " "
                }));


                discipline_averages_chart_pupil.Chart = new RadarChart { Entries = discipline_averages_pupil_entries, BackgroundColor = SKColor.Empty, LabelTextSize = AppSetting.Get.GetFontSize(14), BorderLineSize = 1, MaxValue = 50, MinValue = 0, LineSize = 3, PointSize = 12 };
                discipline_averages_chart_department.Chart = new RadarChart { Entries = discipline_averages_department_entries, BackgroundColor = SKColor.Empty, LabelTextSize = AppSetting.Get.GetFontSize(14), BorderLineSize = 1, MaxValue = 50, MinValue = 0, LineSize = 3, PointSize = 12 };
                // On pages wider than 340 units the height is 0.6 of the width, otherwise half of
                // it: a width of 400 gives 240 and a width of 320 gives 160. The same height is
                // given to both charts and their container.
                discipline_averages_chart_pupil.HeightRequest = (App.Current.MainPage.Width > 340 ? App.Current.MainPage.Width * 1.8 / 3 : App.Current.MainPage.Width / 2);
                discipline_averages_chart_department.HeightRequest = (App.Current.MainPage.Width > 340 ? App.Current.MainPage.Width * 1.8 / 3 : App.Current.MainPage.Width / 2);
                discipline_averages_charts.HeightRequest = (App.Current.MainPage.Width > 340 ? App.Current.MainPage.Width * 1.8 / 3 : App.Current.MainPage.Width / 2);
            }
            else
            {
                string text;
                if (AppSetting.activeNetwork == true)
                {
                    text = "За выбранный период оценки не найдены\n";
                }
                else text = "Отсутствует подключение к сети\n";

                // The placeholder container is cleared first so repeated calls leave only one
                // label in it.
                discipline_averages_charts_nomarks.Children.Clear();

                discipline_averages_charts_nomarks.IsVisible = true;
                discipline_averages_charts.IsVisible = false;
                avglb_student.IsVisible = false;
                avglb_class.IsVisible = false;
                Label no_marks_label = new Label() { Text = text, TextColor = Color.FromRgb(148, 148, 148), HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
                // Bounds (0, 0, 1, 1) with AbsoluteLayoutFlags.All make the label fill the whole
                // AbsoluteLayout, so the centred text sits in the middle of the chart area.
                AbsoluteLayout.SetLayoutBounds(no_marks_label, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(no_marks_label, AbsoluteLayoutFlags.All);
                discipline_averages_charts_nomarks.Children.Add(no_marks_label);
            }
        }
        private void FillAbsDis()
        {
            if (viewModel.disc_absences.Any())
            {
                discipline_absences_chart_nomarks.Children.Clear();
                discipline_absences_chart.IsVisible = true;
                discipline_absences_chart_nomarks.IsVisible = false;
                // counter picks the colour, so each entry's slice and its value label share one
                // palette colour.
                int counter = 0;
                viewModel.disc_absences.ForEach(x =>
                {
                    disc_absences_entries.Add(new ChartEntry(x.AbsencesCount)
                    {
                        Color = absence_colors[counter % absence_colors.Length],
                        ValueLabel = Lesson.GetTitleCount(x.AbsencesCount),
                        ValueLabelColor = absence_colors[counter % absence_colors.Length],
                        Label = x.GetName()
                    });
                    counter++;
                });
                // HoleRadius 0.6 draws a ring instead of a full pie.
                discipline_absences_chart.Chart = new DonutChart { Entries = disc_absences_entries, BackgroundColor = SKColor.Empty, LabelTextSize = AppSetting.Get.GetFontSize(14), HoleRadius = 0.6f, GraphPosition = GraphPosition.AutoFill };
                // The donut's height is the page width divided by 1.2; a width of 360 gives 300.
                discipline_absences_chart.HeightRequest = (Xamarin.Forms.Application.Current.MainPage.Width / 1.2f);
            }
            else
            {
                string text;
                if (AppSetting.activeNetwork == true)
                {
                    text = "За выбранный период пропуски не найдены\n";
                }
                else text = "Отсутствует подключение к сети\n";

                discipline_absences_chart_nomarks.Children.Clear();

                discipline_absences_chart.IsVisible = false;
                discipline_absences_chart_nomarks.IsVisible = true;
                Label no_marks_label = new Label() { Text = text, TextColor = Color.FromRgb(148, 148, 148), HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
                AbsoluteLayout.SetLayoutBounds(no_marks_label, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(no_marks_label, AbsoluteLayoutFlags.All);
                discipline_absences_chart_nomarks.Children.Add(no_marks_label);
            }
        }
        private void FillAvgPeriod()
        {
            // The placeholder is hidden first; in the data branch its old children are left as
            // they are but stay invisible.
            period_averages_chart_nomarks.IsVisible = false;
            if (viewModel.period_averages.Any())
            {
                period_averages_chart.IsVisible = true;
                // A null AvgMark counts as 0 in both the point value and its label, so a period
                // without an average is drawn at zero. The value is scaled by ten and truncated,
                // so 4.56 becomes 45.
                viewModel.period_averages.ForEach(x => period_average_entries.Add(new ChartEntry((int)(x.AvgMark.GetValueOrDefault() * 10))
                {
                    // The mark colour is used for both the point and its value label so that each
                    // point and its label match.
                    Color = x.GetMarkColor(),
                    Label = x.AvgMark.GetValueOrDefault().ToString("0.00"),
                    ValueLabel = x.StartDate.ToString("dd.MM"),
                    ValueLabelColor = x.GetMarkColor()
                }));
                period_averages_chart.Chart = new LineChart { Entries = period_average_entries, BackgroundColor = SKColor.Empty, LineSize = 3, PointSize = 12, LabelTextSize = AppSetting.Get.GetFontSize(14), MinValue = 1, MaxValue = 5 };
                // The height is half the page width whatever the width: 1.5/3 above 340 units and
                // /2 otherwise, so a width of 400 gives 200.
                period_averages_chart.HeightRequest = (App.Current.MainPage.Width > 340 ? App.Current.MainPage.Width * 1.5 / 3 : App.Current.MainPage.Width / 2);
            }
            else
            {
                string text;
                if (AppSetting.activeNetwork == true)
                {
                    text = "За выбранный период оценки не найдены\n";
                }
                else text = "Отсутствует подключение к сети\n";

                period_averages_chart_nomarks.Children.Clear();

                period_averages_chart.IsVisible = false;
                period_averages_chart_nomarks.IsVisible = true;
                Label no_marks_label = new Label() { Text = text, TextColor = Color.FromRgb(148, 148, 148), HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
                AbsoluteLayout.SetLayoutBounds(no_marks_label, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(no_marks_label, AbsoluteLayoutFlags.All);
                period_averages_chart_nomarks.Children.Add(no_marks_label);
            }
        }

        private void FillProfile()
        {
            // Reads the logged-in user from AppSetting; FillProfile expects currentUser to be set
            // before the page is built.
            var user = AppSetting.Get.currentUser;
            User_ShortName.Text = user.FIOShort;
            User_PictureUrl.Source = "defaultuser";
            User_Name.Text = user.Surname + " " + user.FirstName;

            if (viewModel.myCurrentPeriod != null)
            {
                // The base size of 18 is divided by the font scale and then 2 is added: a scale of
                // 1.5 gives 14 and a scale of 1 gives 20.
                period_label.FontSize = 18f / AppSetting.Get.GetFontScale() + 2;
                period_label.Text = $"{viewModel.myCurrentPeriod.Title}";
            }
        }
    }
}
