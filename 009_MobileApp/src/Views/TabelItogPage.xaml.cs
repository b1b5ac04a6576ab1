/*
 * Shows a pupil's final marks as one card per discipline, with a row per period and a coloured dot
 * by each mark. The page creates a TabelModel as its binding context and watches its
 * PropertyChanged. When IsLoad turns false it calls LoadFromGetawey, and when IsBusy turns false
 * it rebuilds every card from ResultData into mainStack, which then becomes the scroll view's
 * content. A header label shows the school-year span taken from the first and last periods, and a
 * dropdown switches between the app's pages through MainPage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.ViewModels;
using System.Linq;
using System.Collections.ObjectModel;
using static MobileApp.Entity;
namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabelItogPage : ContentPage
    {
        TabelModel viewModel;
        /// <summary>
        /// Replaced with a new collection for each discipline, so after a rebuild it holds the rows
        /// of the last discipline processed.
        /// </summary>
        public ObservableCollection<ItogTabelContent> ContGrid;
        /// <summary>
        /// Shared container for all discipline cards; cleared at the start of each rebuild and
        /// filled card by card.
        /// </summary>
        StackLayout mainStack;
        List<string> pageItems;
        public TabelItogPage()
        {
            mainStack = new StackLayout { Margin = new Thickness(20, 5, 20, 20) };
            pageItems = new List<string>();
            InitializeComponent();
            InitPage();
        }

        async Task InitPage()
        {
            BindingContext = viewModel = new TabelModel();

            viewModel.PropertyChanged += ViewModel_PropertyChanged;

            // The year span uses the StartDate of the first period and the EndDate of the last, so
            // the array is taken to be in chronological order.
            Period[] periods = await AppSetting.Get.GetPeriod(false);
            string minDate = periods[0].StartDate.Year.ToString();
            string maxDate = periods[periods.Count() - 1].EndDate.Year.ToString();
            // Size shrinks as the font scale grows: scale 1 gives 18/1+2 = 20, scale 1.5 gives
            // 18/1.5+2 = 14.
            schoolYear_label.FontSize = (18 / AppSetting.Get.GetFontScale()) + 2;
            if (AppSetting.Get.GetFontScale() > 1)
            {
                // At larger scales the end year is shortened to its last two digits to save width,
                // e.g. 2023 and 2024 give "2023 - 24".
                schoolYear_label.Text = minDate + " - " + maxDate.Substring(2, 2);
            }
            else
            {
                schoolYear_label.Text = minDate + " - " + maxDate + " г.";
            }

            InitDropDown();
        }
        private async void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Content is built only once loading has finished, which is signalled by IsBusy going
            // back to false.
            if (e.PropertyName == "IsBusy" && !viewModel.IsBusy)
            {
                await CreateContent();
            }
            if (e.PropertyName == "IsLoad" && !viewModel.IsLoad)
            {
                await viewModel.LoadFromGetawey();
            }
        }
        private void InitDropDown()
        {
            pageItems.Add("Дневник");
            pageItems.Add("Табель");
            pageItems.Add("Посещаемость");
            pageItems.Add("Итоговые");
            dropdown.ItemsSource = pageItems;
            // SelectedIndex is set before ItemSelected is subscribed, so restoring the saved index
            // does not itself trigger a page change.
            dropdown.SelectedIndex = MainPage.Get.dropdownIndex;
            dropdown.ItemSelected += OnDropdownSelected;
        }
        private async void OnDropdownSelected(object sender, ItemSelectedEventArgs e)
        {
            // The page change is requested only while this page is on a navigation stack.
            if (this.Navigation.NavigationStack.Count != 0)
            {
                MainPage.Get.QuabetecChangePage(e.SelectedIndex);
            }
        }
        async Task CreateContent()
        {
            // Clearing first keeps cards from a previous load from being duplicated.
            mainStack.Children.Clear();
            if (viewModel.ResultData.Count != 0)
            {
                foreach (Models.Grouping<Discipline, Models.Grouping<Period, MarkResult>> marks in viewModel.ResultData)
                {
                    await CreatePeriodReportPage(marks);
                }
            }
            else
            {
                // With no result data, a placeholder view replaces the scroll view's content
                // instead of the card stack.
                scrollView.Content = AppSetting.GetStackPageNotLoad("Нет данных ;(");
            }
        }

        async Task CreatePeriodReportPage(Models.Grouping<Discipline, Models.Grouping<Period, MarkResult>> marks)
        {

            try
            {
                ContGrid = new ObservableCollection<ItogTabelContent>();

                bool isAdd = false;
                foreach (Models.Grouping<Period, MarkResult> periods in marks.MyItem)
                {
                    string mark;
                    double typeValue = periods.FirstOrDefault(p => p.DisciplineId == marks?.Name?.Id && p.PeriodId == periods?.Name?.Id)?.MarkTypeValueId ?? 0;
                    // Picks the MarkTypeValueId of the most recently created mark in this period
                    // for this discipline. If none matches, the value is 0.
                    double countMark = periods.FirstOrDefault(p => p.DisciplineId == marks?.Name?.Id && p.PeriodId == periods?.Name?.Id && p.CreatedDate == periods?.Max(c => c.CreatedDate))?.MarkTypeValueId ?? 0;

                    if (countMark != 0)
                    {
                        // Format "0" drops any fraction digits, so 4.0 shows as "4".
                        mark = countMark.ToString("0");
                    }
                    else
                    {
                        mark = "-";
                    }

                    // A period without a mark is kept only when its period type keyword matches
                    // the current user's department. Periods of other types appear only if they
                    // carry a mark.
                    if (countMark == 0)
                    {
                        if (periods?.Name?.EducationPeriodTypeKeyword != AppSetting.Get.currentUser.Department.EducationPeriodTypeKeyWord)
                        {
                            continue;
                        }
                    }
                    // PeriodIndex is the period group's position within the discipline grouping,
                    // and it later serves as the grid row. Skipped periods therefore leave their
                    // row index unused.
                    ContGrid.Add(new ItogTabelContent { Title = marks?.Name?.Title, PeriodName = periods?.Name?.Title, PeriodIndex = marks.IndexOf(periods), MarkResult = mark });
                    isAdd = true;
                }
                // A discipline whose periods were all skipped gets no card at all.
                if (isAdd)
                {
                    CreateTabelItogPage(ContGrid);
                }

            }
            catch (Exception)
            {

            }
        }

        void CreateTabelItogPage(ObservableCollection<ItogTabelContent> ContGrid)
        {
            // Every entry in the collection carries the same discipline title, so the first one
            // names the card.
            string discipineName = ContGrid[0].Title;

            Frame frame = new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0, 0, 0, 15),
                CornerRadius = 10,
                HasShadow = true,
            };
            // The card background follows the light or dark app theme through the two resource
            // colours.
            frame.SetAppThemeColor(BackgroundColorProperty,
                (Color)Application.Current.Resources["tabel_disciplineFrame_light"],
                (Color)Application.Current.Resources["tabel_disciplineFrame_dark"]);

            StackLayout discipineFrame = new StackLayout { Margin = new Thickness(15, 0, 15, 15) };
            discipineFrame.Children.Add(new Label { Style = (Style)Application.Current.Resources["tabel_black_label"], Text = discipineName, FontSize = 16, Margin = new Thickness(15, 15, 15, 10), FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center });

            discipineFrame.Children.Add(new BoxView { BackgroundColor = Color.Gray, HeightRequest = 1, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(0, 0, 0, 15) });

            // The columns are, in order: period name, an empty star-width spacer that pushes the
            // rest to the right edge, the mark's coloured icon, and the mark text.
            Grid grid = new Grid { RowSpacing = 3 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            foreach (ItogTabelContent period in ContGrid)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                grid.Children.Add(new Label { Style = (Style)Application.Current.Resources["tabel_black_label"], Text = period.PeriodName, FontSize = 15, FontAttributes = FontAttributes.Bold, LineBreakMode = LineBreakMode.WordWrap, VerticalOptions = LayoutOptions.Start }, 0, period.PeriodIndex);

                grid.Children.Add(new Label { Margin = new Thickness(5, 0, 0, 5), Text = "", FontSize = 15, VerticalOptions = LayoutOptions.Start }, 1, period.PeriodIndex);
                // For "-" the icon is transparent, so the row keeps its layout but shows no dot.
                // Otherwise the mark string, which is always digits at this point, is parsed back
                // to a number to choose the colour.
                grid.Children.Add(new Label { Text = "\uF111", FontSize = 12, FontFamily = AppSetting.Get.MyFont.FontAwesome, VerticalOptions = LayoutOptions.Start, Margin = new Thickness(0, 2, 0, 0), Padding = new Thickness(2, 2, 2, 2), TextColor = period.MarkResult == "-" ? Color.Transparent : ColorMark.GetMarkColor(double.Parse(period.MarkResult)) }, 2, period.PeriodIndex);
                grid.Children.Add(new Label { Style = (Style)Application.Current.Resources["tabel_black_label"], Text = period.MarkResult, FontSize = 15, FontAttributes = FontAttributes.Bold, LineBreakMode = LineBreakMode.WordWrap, VerticalOptions = LayoutOptions.Start, HorizontalTextAlignment = TextAlignment.Center }, 3, period.PeriodIndex);
            }
            discipineFrame.Children.Add(grid);

            frame.Content = discipineFrame;
            mainStack.Children.Add(frame);
            // This is reassigned for every card. It also replaces the no-data placeholder as soon
            // as any card exists.
            scrollView.Content = mainStack;
        }
        public async void MyOnAppearing()
        {
            // The reload ends with IsBusy going back to false, which through the PropertyChanged
            // handler rebuilds the cards.
            await viewModel.LoadFromGetawey();
        }

    }




}
