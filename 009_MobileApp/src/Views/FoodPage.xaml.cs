/*
 * Builds a month-by-month food spending view. When the view model stops being busy, the page reads
 * the current user's login to set the pay button state, then fills a scroll view with tables built
 * from viewModel.Data. Three table builders share one pattern: they filter each group's
 * transactions by the month argument and sellYear, add a one-unit separator row and a content row
 * for each match, and fall back to the empty view when nothing matched. sellMonth and sellYear
 * hold the selected period; the toolbar month picker changes them through UpdateToolBarName, and
 * the builders read them afterwards. GetBalance sums bill balances for the linked users and grades
 * the total by sign and size.
 */
using MobileApp.Models;
using MobileApp.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using static MobileApp.Entity;
using LoginType = MobileApp.Entity.LoginType;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoodPage : ContentPage
    {
        /// <summary>
        /// The same FoodModel is also the page's BindingContext, and its IsBusy changes drive page
        /// creation.
        /// </summary>
        FoodModel viewModel;
        /// <summary>
        /// Rebuilt by ToolbarItem_Clicked and keyed by the action-sheet label, so a tapped label
        /// can be mapped back to its date.
        /// </summary>
        Dictionary<string, DateTime> DateTimeDictonary;
        /// <summary>
        /// Selected month (1–12) and year. Every table builder filters on both, so they must stay
        /// in step; UpdateToolBarName sets them together.
        /// </summary>
        private int sellMonth;
        private int sellYear;
        private bool ePayButton;

        public FoodPage()
        {
            InitializeComponent();
            // Creates and subscribes the view model, so its first IsBusy change leads to
            // CreatePage.
            InitDate();
            DateTimeDictonary = new Dictionary<string, DateTime>();
            // Starts on the current month; CreatePage later applies these values to the month
            // label through UpdateToolBarName.
            sellMonth = DateTime.Now.Month;
            sellYear = DateTime.Now.Year;
        }

        void InitDate()
        {
            BindingContext = viewModel = new FoodModel();
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        async void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsLoad")
            {
                var a = (sender as FoodModel).IsLoad;
            }

            // The page is rebuilt each time the view model reports that it is no longer busy, so
            // viewModel.Data is read after loading rather than during it.
            if (e.PropertyName == "IsBusy" && !(sender as FoodModel).IsBusy)
            {
                // CreatePage is awaited so that ePayButton is set before ShowPayButton runs.
                await CreatePage();
                ShowPayButton();
            }
        }

        async Task CreatePage()
        {
            // Two lookups: the current user's link row gives the login id, and that id gives the
            // login and its type.
            var loginToUser = await AppSetting.Get.dbClassAsync.Table<LoginToUser>().FirstOrDefaultAsync(u => u.UserId == AppSetting.Get.currentUser.Id);
            var loginId = loginToUser.LoginId;
            var login = await AppSetting.Get.dbClassAsync.Table<Logins>().FirstOrDefaultAsync(l => l.Id == loginId);
            // Child logins clear ePayButton and parent logins set it; any other type leaves its
            // previous value.
            if (login.Type == LoginType.Child)
            {
                ePayButton = false;
            }
            if (login.Type == LoginType.Parent)
            {
                ePayButton = true;
            }

            // When there are no data groups at all the empty view is shown; otherwise
            // CreateAllPage builds the view for sellMonth.
            if (viewModel.Data.Count != 0)
            {
                CreateAllPage(sellMonth);
            }
            else
            {
                CreateEmptyPage(scrollView);
            }
            // Runs in both branches, writing sellMonth and sellYear back through the first day of
            // that month and refreshing the month label.
            UpdateToolBarName(new DateTime(sellYear, sellMonth, 1));
        }
        /// <summary>
        /// Builds a two-column table of date and cost for card purchases in month mount of
        /// sellYear, then puts it in scrollView. Example: two matching rows with sums 120 and 80
        /// give two content rows, each preceded by a separator, and a total row showing 200.
        /// </summary>
        async Task CreateBuffetPage(int mount)
        {
            (var sum, var color) = await GetBalance("Buffet");
            var grid = new Grid
            {
                RowDefinitions = 
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(2, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                }
            };
            // Records whether any transaction matched; this chooses between showing the table and
            // showing the empty view.
            var flag = false;

            grid.Children.Add(new Label() { Text = "Дата", Style = (Style)Application.Current.Resources["Food_table_title"]}, 0, 0);
            grid.Children.Add(new Label() { Text = "Стоимость", Style = (Style)Application.Current.Resources["Food_table_title"], HorizontalTextAlignment = TextAlignment.End}, 1, 0);
            // i is the next free grid row, and row 0 holds the headers. Each match uses two rows:
            // the separator goes at i, which is then post-incremented, and the content goes at the
            // new i. After k matches i equals 2k+1, which is where the total row goes.
            var i = 1;
            double totalSum = 0;
            // The grouping key is not read; every group's items are scanned and only the filter
            // below selects rows.
            foreach (Grouping<DateTime, FoodTransaction> item in viewModel.Data)
            {
                // Only card transactions (CardId set) count as buffet purchases. Rows are filtered
                // by the month number and the chosen year.
                foreach (var dataItem in item.MyItem.Where(x => x.CardId!=null && x.ProcessingDate.Month==mount && x.ProcessingDate.Year == sellYear).OrderBy(x => x.ProcessingDate))
                {
                    flag = true;

                    // An absolute height of 1 turns the gray BoxView into a thin divider, spanned
                    // across all columns.
                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Absolute) });
                    var line = new BoxView() { Color = Color.LightGray };
                    grid.Children.Add(line, 0, i++);
                    Grid.SetColumnSpan(line, grid.ColumnDefinitions.Count);

                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                    grid.Children.Add(new Label() { Text = dataItem.ProcessingDate.ToString("dd.MM.yy"), Style = (Style)Application.Current.Resources["Food_table_content"]}, 0, i);
                    grid.Children.Add(new Label() { Text = dataItem.Sum.ToString() + " ₽".ToString(), HorizontalTextAlignment = TextAlignment.End, TextColor = GetColor(dataItem.Sum), Style = (Style)Application.Current.Resources["Food_table_content"]}, 1, i);

                    totalSum += dataItem.Sum;
                    i++;
                }
            }
            if (flag)
            {
                // Aligns the scroll view to the top with expansion before the filled grid becomes
                // its content.
                scrollView.VerticalOptions = new LayoutOptions(LayoutAlignment.Start, true);
                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                // Year 2000 only carries the month so that its Russian name can be formatted.
                var totalLabel = new Label() { Text = "Итого за " + new DateTime(2000, mount, 1)
                    .ToString("MMMM", CultureInfo.GetCultureInfo("ru-RU")), FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.End, Style = (Style)Application.Current.Resources["Food_table_content"]};
                grid.Children.Add(totalLabel, 0, i);
                // The label spans every column but the last, and the sum goes in the last column,
                // which is column 1 here.
                Grid.SetColumnSpan(totalLabel, grid.ColumnDefinitions.Count - 1);
                grid.Children.Add(new Label() { Text = totalSum.ToString() + "₽", TextColor = GetColor(totalSum), HorizontalTextAlignment = TextAlignment.Center, FontSize = 12 }, grid.ColumnDefinitions.Count - 1, i);
                scrollView.Content = grid;
            }
            else
            {
                CreateEmptyPage(scrollView);
            }
        }
        /// <summary>
        /// Four-column table for rows that have no card and a non-zero MenuId: date, cost, subsidy,
        /// and cost plus subsidy. Example: Sum -150 with Subsidy 50 shows -100 in the last column,
        /// and -100 is what goes into totalSum.
        /// </summary>
        async Task CreateDiningroomPage(int mount)
        {
            (var sum, var color) = await GetBalance("Diningroom");
            var flag = false;
            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1.8, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1.5, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1.3, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1.3, GridUnitType.Star)},
                }
            };
            grid.Children.Add(new Label() { Text = "Дата", Style = (Style)Application.Current.Resources["Food_table_title"]}, 0, 0);
            grid.Children.Add(new Label() { Text = "Стоимость", Style = (Style)Application.Current.Resources["Food_table_title"], HorizontalTextAlignment = TextAlignment.Center}, 1, 0);
            grid.Children.Add(new Label() { Text = "Субсидии", Style = (Style)Application.Current.Resources["Food_table_title"], HorizontalTextAlignment = TextAlignment.Center}, 2, 0);
            grid.Children.Add(new Label() { Text = "Итог", Style = (Style)Application.Current.Resources["Food_table_title"], HorizontalTextAlignment = TextAlignment.Center}, 3, 0);

            var i = 1;
            double totalSum = 0;
            foreach (Grouping<DateTime, FoodTransaction> item in viewModel.Data)
            {
                foreach (var dataItem in item.MyItem.Where(x => x.CardId == null && x.MenuId!=0 && x.ProcessingDate.Month == mount && x.ProcessingDate.Year == sellYear).OrderBy(x => x.ProcessingDate))
                {
                    flag = true;

                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Absolute) });
                    var line = new BoxView() { Color = Color.LightGray };
                    grid.Children.Add(line, 0, i++);
                    Grid.SetColumnSpan(line, grid.ColumnDefinitions.Count);

                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                    grid.Children.Add(new Label() { Text = dataItem.ProcessingDate.ToString("dd.MM.yy"), Style = (Style)Application.Current.Resources["Food_table_content"]}, 0, i);
                    grid.Children.Add(new Label() { Text = dataItem.Sum.ToString() + " ₽", HorizontalTextAlignment = TextAlignment.Center, TextColor = GetColor(dataItem.Sum), FontSize = 12 }, 1, i);
                    grid.Children.Add(new Label() { Text = dataItem.Subsidy.ToString() + " ₽", HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Green, FontSize = 12 }, 2, i);
                    grid.Children.Add(new Label() { Text = (dataItem.Sum + dataItem.Subsidy).ToString() + " ₽".ToString(), HorizontalTextAlignment = TextAlignment.Center, TextColor = GetColor(dataItem.Sum + dataItem.Subsidy), FontSize = 12 }, 3, i);
                    i++;
                    // The month total adds the combined value, so it matches the last column
                    // rather than the cost column.
                    totalSum += dataItem.Sum + dataItem.Subsidy;
                }
            }
            if (flag)
            {
                scrollView.VerticalOptions = new LayoutOptions(LayoutAlignment.Start, true);
                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                var totalLabel = new Label() { Text = "Итого за " + new DateTime(2000, mount, 1)
                    .ToString("MMMM", CultureInfo.GetCultureInfo("ru-RU")) + ":", FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.End, Style = (Style)Application.Current.Resources["Food_table_content"]};
                grid.Children.Add(totalLabel, 0, i);
                // Here the label spans three columns, and the total lands in column 3 under the
                // "Итог" header.
                Grid.SetColumnSpan(totalLabel, grid.ColumnDefinitions.Count - 1);
                grid.Children.Add(new Label() { Text = totalSum.ToString() + " ₽", TextColor = GetColor(totalSum), FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, FontSize = 12 }, grid.ColumnDefinitions.Count - 1, i);
                scrollView.Content = grid;
            }
            else
            {
                CreateEmptyPage(scrollView);
            }
        }

        /// <summary>
        /// Both branches collect the user ids linked to LoginStudent's login, add up the balances
        /// of their bills of type billtype, and grade the total. A total of 0 or more is green,
        /// -100 up to just below 0 is yellow, and below -100 is red. Example: balances 40 and -90
        /// give -50, which is yellow. Any other login type returns (0, Black).
        /// </summary>
        async Task<(double, Color)> GetBalance(String billtype)
        {
            switch (AppSetting.Get.LoginStudent.Type)
            {
                case LoginType.Child:
                    var students = new List<int>();

                    var loginToUsers = await AppSetting.Get.dbClassAsync.Table<Entity.LoginToUser>().Where(l => l.LoginId == AppSetting.Get.LoginStudent.Id).ToListAsync();
                    foreach (var item in loginToUsers)
                    {
                        students.Add(item.UserId);
                    }

                    // The student list is collected first because the Bill query filters
                    // against that in-memory list.
                    var balances = await AppSetting.Get.dbClassAsync.Table<Entity.Bill>().Where(x => students.Contains(x.UserId) && x.BillType == billtype).ToListAsync();
                    var sum = balances.Sum(x => x.Balance);
                    // No matching bills sum to 0 and are graded green.
                    if (sum >= 0)
                        return (sum, Color.Green);
                    // -100 itself falls in the yellow band; the non-short-circuit & behaves as a
                    // plain logical AND on these bools.
                    if (sum >= -100 & sum < 0)
                        return (sum, Color.Yellow);
                    else
                        return (sum, Color.Red);
                case LoginType.Parent:
                    // A parent's children are the users linked to the parent's login.
                    var students2 = (await AppSetting.Get.dbClassAsync.Table<Entity.LoginToUser>().Where(x => x.LoginId == AppSetting.Get.LoginStudent.Id).ToListAsync()).Select(x => x.UserId).ToList();

                    var balance = await AppSetting.Get.dbClassAsync.Table<Entity.Bill>().Where(x => students2.Contains(x.UserId) && x.BillType == billtype).ToListAsync();
                    var all = balance.Sum(x => x.Balance);
                    if (all >= 0)
                        return (all, Color.Green);
                    if (all >= -100 & all < 0)
                        return (all, Color.Yellow);
                    else
                        return (all, Color.Red);
            }
            return (0, Color.Black);
        }

        async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // The map is rebuilt on each tap so labels from an earlier period list do not pile up.
            // Keys are display labels and values are the months.
            DateTimeDictonary = new Dictionary<string, DateTime>();
            // The picker opens only when today falls inside a period; otherwise an alert is shown
            // and the selection stays unchanged.
            if(await AppSetting.Get.GetCurrentPeriod()==null)
            {
                await DisplayAlert("Ошибка", "Текущая дата не входит не в один период", "ок");
                return;
            }
            // At least one period must come back here, because Min and Max on an empty sequence of
            // DateTime throw.
            var arr = await AppSetting.Get.GetPeriod(false);

            var minDateTime = arr.Min(x=>x.StartDate);
            var maxDateTime = arr.Max(x => x.EndDate);

            // Steps one month at a time from the earliest start and stops after the latest end or
            // after today, whichever comes first. Example: periods running from early September to
            // late May, viewed in mid-January, give September through January.
            for (DateTime i = minDateTime; i <= maxDateTime && i <= DateTime.Now; i = i.AddMonths(1))
            {
                // Labels combine the title-cased Russian month name with the year, so the same
                // month in two years stays a distinct key, which Add requires.
                var dateTime = ToCaseExtension.ToTitleCase(i.ToString("MMMM", CultureInfo.GetCultureInfo("ru-RU")));
                // The current-month tag compares the month and the year.
                if (DateTime.Now.Month == i.Month && DateTime.Now.Year == i.Year)
                    DateTimeDictonary.Add(dateTime + " " +i.Year.ToString() + " [Текущий]", i);
                else
                    DateTimeDictonary.Add(dateTime + " " +i.Year.ToString(), i);
            }

            // Cancel or dismissal, which returns null, keeps the current selection; any other
            // answer is a key of DateTimeDictonary.
            var action = await Application.Current.MainPage.DisplayActionSheet("Выберите месяц:", "Отмена", null, DateTimeDictonary.Keys.ToArray());
            if (action != null && action != "Отмена")
            {
                UpdateToolBarName(DateTimeDictonary[action]);
            }
            // Runs even after cancel: the "all" tab is highlighted again and the view is rebuilt
            // for whatever sellMonth now holds.
            ColorAllPageButton();
            CreateAllPage(sellMonth);
        }
        /// <summary>
        /// Two-column list of transactions with a positive Sum in month mount of sellYear. Unlike
        /// the other builders it adds no total row.
        /// </summary>
        async Task CreateBillReplenishmentPage(int mount)
        {
            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                }
            };

            grid.Children.Add(new Label() { Text = "Дата", Style = (Style)Application.Current.Resources["Food_table_title"]}, 0, 0);
            grid.Children.Add(new Label() { Text = "Сумма", Style = (Style)Application.Current.Resources["Food_table_title"], HorizontalTextAlignment = TextAlignment.End}, 1, 0);
            var i = 1;
            bool Draw = false;
            foreach (Grouping<DateTime, FoodTransaction> item in viewModel.Data)
            {
                foreach (var dataItem in item.MyItem.Where(x => x.Sum > 0 && x.ProcessingDate.Month == mount && x.ProcessingDate.Year == sellYear).OrderBy(x => x.ProcessingDate))
                {
                    Draw = true;
                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Absolute) });
                    var line = new BoxView() { Color = Color.LightGray };
                    grid.Children.Add(line, 0, i++);
                    Grid.SetColumnSpan(line, grid.ColumnDefinitions.Count);

                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                    grid.Children.Add(new Label() { Text = dataItem.ProcessingDate.ToString("dd.MM.yy"), Style = (Style)Application.Current.Resources["Food_table_content"]}, 0, i);
                    grid.Children.Add(new Label() { Text = dataItem.Sum.ToString() + " ₽", HorizontalTextAlignment = TextAlignment.End, TextColor = GetColor(dataItem.Sum), FontSize = 12 }, 1, i);
                    i++;
                }
            }
            await Task.Delay(1);
            if (Draw)
            {
                scrollView.VerticalOptions = new LayoutOptions(LayoutAlignment.Start, true);
                scrollView.Content = grid;
            }
            else
            {
                CreateEmptyPage(scrollView);
            }
        }

        /// <summary>
        /// The month number and the year are kept; the month name on the label carries no year.
        /// </summary>
        void UpdateToolBarName(DateTime dateTime)
        {
            // Normalising to the first of the month drops the day, because picker dates keep the
            // day of the earliest period start; only month and year are stored.
            var month = new DateTime(dateTime.Year, dateTime.Month, 1);
            sellMonth = month.Month;
            sellYear = month.Year;
            // Font size shrinks as the app font scale grows: a scale of 1 gives 20 and a scale of
            // 2 gives 11.
            month_label.FontSize = 18f / AppSetting.Get.GetFontScale() + 2f;
            month_label.Text = ToCaseExtension.ToTitleCase(month.ToString("MMMM", CultureInfo.GetCultureInfo("ru-RU")));
        }
        async void ShowPayPage(object sender, EventArgs e)
        {
            // Pushes the payment page onto this page's navigation stack.
            await Navigation.PushAsync(new PayPage());
        }
        void ShowAllPage(object sender, EventArgs e)
        {
            ColorAllPageButton();
            // The rebuild is skipped while loading, because the IsBusy handler rebuilds the page
            // once loading ends.
            if (viewModel.IsBusy==false)
                CreateAllPage(sellMonth);
        }
        /// <summary>
        /// Marks the "all" tab active and the other three inactive, each with light and dark theme
        /// colors taken from the application resources.
        /// </summary>
        void ColorAllPageButton()
        {
            allPage.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["Food_TopBtn_active_light"], (Color)Application.Current.Resources["Food_TopBtn_active_dark"]);
            diningroomPage.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["Food_TopBtn_light"], (Color)Application.Current.Resources["Food_TopBtn_dark"]);
            buffetPage.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["Food_TopBtn_light"], (Color)Application.Current.Resources["Food_TopBtn_dark"]);
            billReplenishmentPage.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["Food_TopBtn_light"], (Color)Application.Current.Resources["Food_TopBtn_dark"]);
        }
    }
}
