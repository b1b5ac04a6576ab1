/*
 * Fills the statistics page with per-period data. WorstBestMarks builds two matching panels from
 * viewModel.best_marks and viewModel.worst_marks: each panel is a two-column grid with one row per
 * discipline, and a round frame holding an average mark that spans every row. When a list is
 * empty, its grid is hidden and a centred placeholder label is shown instead. MyOnAppearing clears
 * every chart collection, grid and load flag, picks the current period when no dates are passed,
 * and then awaits viewModel.LoadData before calling FillProfile. FillStat queues the week number
 * and overall average onto the UI thread, and OnDisappearing scrolls the page back to the top.
 */
using Microcharts;
using MobileApp.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Frame = Xamarin.Forms.Frame;
using Grid = Xamarin.Forms.Grid;
using Label = Xamarin.Forms.Label;

namespace MobileApp.Views
{
    public partial class ChartsPage : ContentPage
    {
        /// <summary>
        /// Метод заполняет список наибольших и наименьших оценок со средним баллом по предмету
        /// </summary>
        void WorstBestMarks()
        {
            // Any() guarantees at least one element, so reading best_marks[0] below cannot go out
            // of range. The placeholder and the grid are toggled opposite to each other, so only
            // one of them is ever visible.
            if (viewModel.best_marks.Any())
            {
                period_avgbest_nomarks.IsVisible = false;
                best_marks_grid.IsVisible = true;

                // Counts the rows added so far. It serves both as the row index for each label and
                // as the final row span for the average frame.
                int discipline_counter = 0;
                best_marks_grid.RowSpacing = 0;
                // Column 0 is sized to the round average frame, and column 1 takes the remaining
                // width for discipline names. The collection is replaced on each call rather than
                // appended to.
                best_marks_grid.ColumnDefinitions = new ColumnDefinitionCollection {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = GridLength.Star },
                };

                // Adds one auto-height row per discipline and places its name in column 1 at the
                // current counter. For example, with three entries the names go to rows 0, 1 and
                // 2, and the counter ends at 3.
                viewModel.best_marks.ForEach(x =>
                {
                    Label lbl_discipline = new Label()
                    {
                        Text = x.Discipline,
                        TextColor = Color.FromRgb(148, 148, 148),
                        VerticalOptions = LayoutOptions.Center,
                        MaxLines = 1,
                        LineBreakMode = LineBreakMode.TailTruncation,
                        FontSize = 16,
                        Margin = 0
                    };
                    best_marks_grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    best_marks_grid.Children.Add(lbl_discipline, 1, discipline_counter);
                    discipline_counter++;
                });

                // The panel shows only the first entry's DisciplineAvgMark as its large number.
                var discpline_avg_average = viewModel.best_marks[0].DisciplineAvgMark;

                // A CornerRadius of 90 is large relative to the label, which makes the frame look
                // round. The asymmetric margin keeps it further from the name column than from the
                // left edge.
                Frame border = new Frame
                {
                    CornerRadius = 90,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(5, 0, 15, 0),
                    Padding = 0,
                    HasShadow = false,
                };

                // Picks the light-theme colour or the dark-theme colour according to the app
                // theme.
                border.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#E9F0F5"), Color.FromHex("#445963"));

                // The "0.0" format keeps one decimal place, so 4.27 is shown as 4.3. The decimal
                // separator follows the current culture.
                Label lbl_avg_mark = new Label
                {
                    Text = discpline_avg_average.ToString("0.0"),
                    TextColor = Color.FromHex("#01B075"),
                    FontSize = 35,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = 20,
                };
                border.Content = lbl_avg_mark;
                best_marks_grid.Children.Add(border, 0, 0);
                // With three disciplines, the frame sits at (0,0) and spans rows 0–2, so it stays
                // vertically centred beside the whole list.
                if (discipline_counter > 0)
                {
                    Grid.SetRowSpan(border, discipline_counter);
                }
            }
            else
            {
                // The container is cleared before a new label is added, so repeated calls do not
                // stack several placeholders.
                period_avgbest_nomarks.Children.Clear();
                best_marks_grid.IsVisible = false;
                period_avgbest_nomarks.IsVisible = true;

                Label lbl_nomarks = new Label
                {
                    Text = "За выбранный период оценки не найдены\n",
                    TextColor = Color.FromRgb(148, 148, 148),
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // Proportional bounds of (0,0,1,1) with all flags set make the label fill the
                // whole AbsoluteLayout, so the centred text alignment centres it within the panel.
                AbsoluteLayout.SetLayoutBounds(lbl_nomarks, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(lbl_nomarks, AbsoluteLayoutFlags.All);
                period_avgbest_nomarks.Children.Add(lbl_nomarks);
            }

            // Mirrors the best-marks branch for the worst marks. The only difference is that the
            // average is drawn in the red colour instead of the green one.
            if (viewModel.worst_marks.Any())
            {
                period_avgworst_nomarks.IsVisible = false;
                worst_marks_grid.IsVisible = true;

                int discipline_counter = 0;
                worst_marks_grid.RowSpacing = 0;
                worst_marks_grid.ColumnDefinitions = new ColumnDefinitionCollection {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = GridLength.Star },
                };

                viewModel.worst_marks.ForEach(x =>
                {
                    Label lbl_discipline = new Label()
                    {
                        Text = x.Discipline,
                        TextColor = Color.FromRgb(148, 148, 148),
                        VerticalOptions = LayoutOptions.Center,
                        MaxLines = 1,
                        LineBreakMode = LineBreakMode.TailTruncation,
                        FontSize = 16,
                        Margin = 0
                    };
                    worst_marks_grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    worst_marks_grid.Children.Add(lbl_discipline, 1, discipline_counter);
                    discipline_counter++;
                });

                var discpline_avg_average = viewModel.worst_marks[0].DisciplineAvgMark;

                Frame border = new Frame
                {
                    CornerRadius = 90,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(5, 0, 15, 0),
                    Padding = 0,
                    HasShadow = false
                };

                border.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#E9F0F5"), Color.FromHex("#445963"));

                Label lbl_avg_mark = new Label
                {
                    Text = discpline_avg_average.ToString("0.0"),
                    TextColor = Color.FromHex("#FF4838"),
                    FontSize = 35,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = 20
                };
                border.Content = lbl_avg_mark;
                worst_marks_grid.Children.Add(border, 0, 0);

                if (discipline_counter > 0)
                {
                    Grid.SetRowSpan(border, discipline_counter); // Помещаем рамку со средним баллом на протяжении всех оценок предмета
                }
            }
            else
            {
                period_avgworst_nomarks.Children.Clear();
                worst_marks_grid.IsVisible = false;
                period_avgworst_nomarks.IsVisible = true;

                Label lbl_nomarks = new Label
                {
                    Text = "За выбранный период оценки не найдены\n",
                    TextColor = Color.FromRgb(148, 148, 148),
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                AbsoluteLayout.SetLayoutBounds(lbl_nomarks, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(lbl_nomarks, AbsoluteLayoutFlags.All);
                period_avgworst_nomarks.Children.Add(lbl_nomarks);
            }
        }


        /// <summary>
        /// Заполнить поля статистики по номеру недели и средней оценке
        /// </summary>
        void FillStat()
        {
            // BeginInvokeOnMainThread queues each assignment to the UI thread, so this method can
            // be called from background code. The two labels are updated in separate queued
            // actions.
            Device.BeginInvokeOnMainThread(() => Stat_Week.Text = viewModel.WeekNumber.ToString());
            Device.BeginInvokeOnMainThread(() => Stat_Average.Text = viewModel.AvgAllMarks.ToString());
        }


        /// <summary>
        /// Страницы с графикой. Метод при появлении
        /// </summary>
        public async void MyOnAppearing(DateTime? startdate = null, DateTime? enddate = null)
        {
            // Both grids are hidden first so that stale rows are not visible while the new period
            // loads.
            best_marks_grid.IsVisible = false;
            worst_marks_grid.IsVisible = false;
            // The current period is looked up only when neither date is given. Either way, the
            // dates actually used are read back from myCurrentPeriod further down, so the passed
            // values only decide whether this lookup runs.
            if (!startdate.HasValue && !enddate.HasValue) await GetCurrentPeriod();
            loader.IsVisible = true;
            // Every view-model list and chart entry collection is emptied, and every load flag is
            // reset. This way the data loaded next starts from a blank state and is not appended
            // to the previous period's data.
            viewModel.period_averages.Clear();
            period_average_entries.Clear();
            viewModel.disc_absences.Clear();
            disc_absences_entries.Clear();
            viewModel.departmentAndUserAverge.Clear();
            viewModel.theme_absences.Clear();
            theme_absences_stack.Children.Clear();
            discipline_averages_pupil_entries.Clear();
            discipline_averages_department_entries.Clear();
            best_marks_grid.Children.Clear();
            viewModel.best_marks.Clear();
            worst_marks_grid.Children.Clear();
            viewModel.worst_marks.Clear();
            viewModel.AvgDepLoad = false;
            viewModel.AbsencesDisciplineLoad = false;
            viewModel.AbsencesThemeLoad = false;
            viewModel.AvgLoad = false;
            viewModel.OtherDataLoad = false;

            // The short awaited delay hands control back to the UI loop, giving the loader and the
            // cleared views a chance to render before loading starts.
            await Task.Delay(11);

            // The period title and dates come from myCurrentPeriod, which is set either earlier in
            // the page or by GetCurrentPeriod above.
            var period = viewModel.myCurrentPeriod.Title;
            period_label.Text = period;
            startdate = viewModel.myCurrentPeriod.StartDate;
            enddate = viewModel.myCurrentPeriod.EndDate;

            AppSetting.Get.SendLog("Страница-Статистика_успеваемости");
            // Data loading finishes before FillProfile runs, so the profile is filled from the
            // newly loaded period.
            await viewModel.LoadData(startdate, enddate);
            FillProfile();
        }
        /// <summary>
        /// Scrolls to the top without animation, so the next time the page appears it starts at the
        /// first chart.
        /// </summary>
        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            await scrollCharts.ScrollToAsync(0, 0, false);
        }
    }
}
