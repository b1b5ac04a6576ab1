/*
 * Builds a report-card page that shows one framed table per discipline, with marks and an average
 * for each period. The constructor creates the view model, listens to its property changes, fills
 * the school-year label and sets up the page dropdown. When the view model reports IsBusy as
 * false, CreateContent rebuilds mainStack from viewModel.Data. For each discipline,
 * CreatePeriodReportPage turns lessons into one TabelContent per period, and CreateTabelPage
 * renders those rows into a tappable frame that opens TabelDetailPage. The state shared across
 * calls is mainStack, which gathers the frames, and showPresence, which is passed to the detail
 * page.
 */
using static MobileApp.Entity;
using MobileApp.Models;
using MobileApp.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabelPage : ContentPage 
    {
        /// <summary>
        /// Serves as the binding context and as the source of Data and Presence; its
        /// PropertyChanged events drive loading and rebuilding.
        /// </summary>
        private TabelModel viewModel;

        private List<ObjTwoField<Discipline, List<ObjThreeField<Period, double, bool>>>> PeriodAvg;
        public ObservableCollection<TabelContent> ContGrid;
        /// <summary>
        /// Holds one frame per discipline; it is cleared at the start of each rebuild, and each new
        /// frame is appended to it.
        /// </summary>
        private StackLayout mainStack = new StackLayout() { Margin = new Thickness(20, 5, 20, 20) };


        private List<string> pageItems;
        /// <summary>
        /// Becomes true once a rebuild runs with the attendance item selected; nothing here resets
        /// it, so it stays true for the life of the page.
        /// </summary>
        private bool showPresence = false;
        
        public TabelPage()
        {
            // Must exist before InitPage calls InitDropDown, which adds to it.
            pageItems = new List<string>();

            InitializeComponent();

            // Not awaited, so the constructor returns at the first await inside InitPage; the
            // dropdown is filled only after the periods arrive.
            InitPage();
        }

        /// <summary>
        ///  Инита страницы
        /// </summary>
        private async Task InitPage()
        {
            // Subscribes before any load, so the first IsBusy change already triggers
            // CreateContent.
            BindingContext = viewModel = new TabelModel();
            viewModel.PropertyChanged += ViewModel_PropertyChanged;

            Period[] periods = await AppSetting.Get.GetPeriod(false);
            string firstYear = periods[0].StartDate.Year.ToString();
            string lastYear = periods[periods.Count()-1].EndDate.Year.ToString();

            // Shrinks the text as the font scale grows: at scale 1 the size is 18 / 1 + 2 = 20,
            // and at scale 2 it is 18 / 2 + 2 = 11.
            schoolYear_label.FontSize = 18f / AppSetting.Get.GetFontScale() + 2;
            // Above scale 1 the end year keeps only its last two characters and the suffix is
            // dropped, so the label stays short.
            if(AppSetting.Get.GetFontScale() > 1)
            {
                schoolYear_label.Text = firstYear + " - " + lastYear.Substring(2, 2);
            }
            else
            {
                schoolYear_label.Text = firstYear + " - " + lastYear + " г.";
            }

            InitDropDown();
        }

        /// <summary>
        /// Событие изменения ViewModel
        /// </summary>
        private async void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IsBusy dropping to false marks the end of a load, so the content is rebuilt from the
            // fresh data.
            if (e.PropertyName == "IsBusy")
            {
                if (viewModel.IsBusy == false)
                    await CreateContent();
            }

            // A false IsLoad triggers another fetch from the view model.
            if (e.PropertyName == "IsLoad")
            {
                if (viewModel.IsLoad == false)
                {
                    await viewModel.LoadFromGetawey();
                }
            }
        }

        /// <summary>
        /// Инит выпадающего списка
        /// </summary>
        private void InitDropDown()
        {
            // The order of these items fixes their indices; index 2 is checked in
            // CreatePeriodReportPage to switch to attendance values.
            pageItems.Add("Дневник");
            pageItems.Add("Табель");
            pageItems.Add("Посещаемость");
            pageItems.Add("Итоговые");

            dropdown.ItemsSource = pageItems;
            // The initial index is set before subscribing, so restoring the selection does not
            // fire OnDropdownSelected.
            dropdown.SelectedIndex = MainPage.Get.dropdownIndex;

            dropdown.ItemSelected += OnDropdownSelected;
        }

        /// <summary>
        /// Событие изменения страницы дневника
        /// </summary>
        private void OnDropdownSelected(object sender, ItemSelectedEventArgs e)
        {
            // Ignores selections made while the page has no navigation stack.
            if (Navigation.NavigationStack.Count == 0)
                return;

            // Hands the page switch to MainPage, using the selected index.
            MainPage.Get.QuabetecChangePage(e.SelectedIndex);
        }

        /// <summary>
        /// Формирует контент
        /// </summary>
        private async Task CreateContent()
        {
            await Task.Delay(5);
            // Clearing is needed because CreateTabelPage only appends; without it, frames would
            // duplicate on every rebuild.
            mainStack.Children.Clear();

            PeriodAvg = new List<ObjTwoField<Discipline, List<ObjThreeField<Period, double, bool>>>>();

            // With no data, the scroll view shows a placeholder instead of mainStack.
            if (viewModel.Data.Count != 0)
            {
                foreach (var contentTable in viewModel.Data)
                {
                    await CreatePeriodReportPage(contentTable);
                }
            }
            else
                scrollView.Content = AppSetting.GetStackPageNotLoad("Нет данных ;(");
        }

        /// <summary>
        /// Формирует отчет за период
        /// </summary>
        private async Task CreatePeriodReportPage(Grouping<Discipline, Grouping<Period, Lesson>> lesson)
        {
            try
            {
                // A fresh collection is made for each discipline, holding one entry per period.
                ContGrid = new ObservableCollection<TabelContent>();

                var show = false;

                foreach (var lessons in lesson.MyItem)
                {
                    // Holds the sum of mark values; it is divided by countMarks after the loop.
                    double periodAvg = 0;

                    double countMarks = 0;
                    StringBuilder stringMark = new StringBuilder("");

                    foreach (var less in lessons.MyItem)
                    {
                        string presence = null;

                        // In attendance mode, the first presence record with the same date, lesson
                        // id and discipline id replaces that lesson's marks.
                        if(dropdown.SelectedIndex == 2)
                        {
                            showPresence = true;
                            presence = viewModel.Presence.Where(d => d.Date.Date == less.DateTime.Date && d.LessonId == less.Id && d.DisciplineId == less.DisciplineId).FirstOrDefault()?.Value;
                        }

                        if (less.Mark != null || presence != null)
                        {
                            if(presence != null)
                            {
                                stringMark.Append(presence + " ");
                            }
                            else
                            {
                                // Joins all marks of one lesson with spaces; for example, marks 5
                                // and 4 give "5 4 ".
                                stringMark.Append(String.Join(" ", less.Mark.Select(x => x.MarkTypeValueId)) + " ");
                                countMarks += less.Mark.Count;
                                periodAvg += less.Mark.Sum(x => x.MarkTypeValueId);
                            }
                        }
                    }

                    string marks = stringMark.ToString();
                    double periodResult;

                    // Example: lessons with marks 5, 4 and 3 give a sum of 12 and a count of 3, so
                    // the result is 4.0. A zero sum gives 0, which CreateTabelPage shows as
                    // "-.--". Lessons that show presence add nothing to the sum.
                    if (periodAvg != 0)
                        periodResult = periodAvg / countMarks;
                    else
                        periodResult = 0;

                    // Any period at all makes the discipline render, even one with no marks.
                    show = true;

                    // PeriodIndex is parsed from the period's ShortTitle; a non-numeric value
                    // throws, and the catch below then leaves this discipline without a frame.
                    ContGrid.Add( new TabelContent { Id = lesson?.Name?.Id ?? 0, Title = lesson?.Name?.Title, PeriodIndex = Int32.Parse(lessons?.Name?.ShortTitle),
                                PeriodName = lessons?.Name?.Title, Marks = marks, MarkResult = periodResult});
                }

                if (show) 
                    await CreateTabelPage(ContGrid);
            }
            catch (Exception) { }
        }


        /// <summary>
        /// Формирует таблицу дисциплины
        /// </summary>
        private async Task CreateTabelPage(ObservableCollection<TabelContent> ContGrid)
        {   
            // Every entry carries the same discipline title, so the first entry supplies it.
            string title = ContGrid[0].Title;

            Frame frameall = new Frame()
            {
                Padding = new Thickness(0, 0, 0, 0),
                CornerRadius = 10,
                Margin = new Thickness(0, 0, 0, 15),
                HasShadow = true
            };

            frameall.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)Application.Current.Resources["tabel_disciplineFrame_light"],
                (Color)Application.Current.Resources["tabel_disciplineFrame_dark"]);

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += async (s, e) => {

                // Skips the push while a TabelDetailPage is already on the stack, so repeated taps
                // open only one. The lambda captures the parameter, so each frame opens its own
                // discipline.
                if(Navigation.NavigationStack.FirstOrDefault(p => p.GetType().Name == "TabelDetailPage") == null)
                    await Navigation.PushAsync(new TabelDetailPage(ContGrid[0].Id, showPresence));
            };
            frameall.GestureRecognizers.Add(tapGestureRecognizer);

            var stack = new StackLayout
            {
                Margin = new Thickness(15, 0, 15, 15),
                Children = {
                        new Label { Text = title, FontSize = 16, Style = (Style)Application.Current.Resources["tabel_black_label"], FontAttributes = FontAttributes.Bold, Margin = new Thickness(15,15,15,10), HorizontalTextAlignment = TextAlignment.Center},
                        new BoxView { BackgroundColor = Color.Gray, HeightRequest = 1, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(0,0,0,15) }
                    }
            };

            // Uses four columns: period name, marks (which take the remaining width), a colour
            // dot, and the average.
            var grid = new Grid() { RowSpacing = 3 };
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });

            foreach (TabelContent tabel in ContGrid)
            {
                // One row is added per entry, but cells are placed at PeriodIndex - 1; a
                // ShortTitle of "3" lands in row 2.
                grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                grid.Children.Add(new Label { Text = tabel.PeriodName, FontSize = 15, Style = (Style)Application.Current.Resources["tabel_black_label"], FontAttributes = FontAttributes.Bold, LineBreakMode = LineBreakMode.WordWrap, VerticalOptions = LayoutOptions.Start }, 0, tabel.PeriodIndex - 1);
                grid.Children.Add(new Label { Text = tabel.Marks, Style = (Style)Application.Current.Resources["tabel_marks_color"], Margin = new Thickness(5, 0, 0, 5), FontSize = 15, VerticalOptions = LayoutOptions.Start}, 1, tabel.PeriodIndex - 1);

                string avgmark;
                if (tabel.MarkResult != 0)
                {
                    // The dot appears only for a nonzero average, and ColorMark picks its colour
                    // from that average.
                    grid.Children.Add(new Label { Text = "\uF111", FontSize = 12, FontFamily = AppSetting.Get.MyFont.FontAwesome, VerticalOptions = LayoutOptions.Start, Margin = new Thickness(0, 2, 0, 0), Padding = new Thickness(2, 2, 2, 2), TextColor = ColorMark.GetMarkColor(tabel.MarkResult) }, 2, tabel.PeriodIndex - 1);

                    // The en-US culture forces a dot as the separator, so 4.333 becomes "4.33".
                    avgmark = tabel.MarkResult.ToString("0.00", CultureInfo.GetCultureInfo("en-US"));
                }
                else
                    avgmark = "-.--";

                grid.Children.Add(new Label { Text = avgmark, FontSize = 15, Style = (Style)Application.Current.Resources["tabel_black_label"], FontAttributes = FontAttributes.Bold, LineBreakMode = LineBreakMode.WordWrap, VerticalOptions = LayoutOptions.Start, HorizontalTextAlignment = TextAlignment.Center }, 3, tabel.PeriodIndex - 1);
            }

            stack.Children.Add(grid);

            frameall.Content = stack;

            // The scroll view is reassigned after every frame, so the stack is shown as
            // disciplines are added.
            mainStack.Children.Add(frameall);
            scrollView.Content = mainStack;
        }

        /// <summary>
        /// Обновление на странице
        /// </summary>
        public async void MyOnAppearing()
        {
            // Reloads the data; the rebuild then follows through ViewModel_PropertyChanged when
            // IsBusy turns false.
            await viewModel.LoadFromGetawey();
        }
    }
}
