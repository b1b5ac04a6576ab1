/*
 * Shows one site's invoice usage as a chart of stacked peak and off-peak columns plus a line
 * series, with labels that describe the selected bar. The constructor stores an optional site id
 * and builds the grid rows. When no id is given, OnAppearing asks the API for the customer's
 * sites: a single site is adopted, several open a site picker and none shows a popup. OnLoaded
 * runs only when an id is set; it fetches the usage data and hands it to ConfigureChartData, which
 * sorts the items into three bound collections. Selecting a bar fills the labels, and the range
 * navigator moves both x axes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Models.Mobile;
using MobileApp.Models;
using MobileApp.Resx;
using Plugin.Toasts;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UsageDetailsPage : UsageDetailsPageXaml
    {
        /// <summary>
        /// Null means no site has been chosen yet; OnLoaded skips loading in that case, and
        /// GetCustSites may fill it in.
        /// </summary>
        long? _siteId;
        private ObservableCollection<UsageModel> peakColumnData;
        /// <summary>
        /// Each of these setters raises a property change under its own name, so bindings see a
        /// replaced collection.
        /// </summary>
        private ObservableCollection<UsageModel> PeakColumnData
        {
            get { return peakColumnData; }
            set { peakColumnData = value; OnPropertyChanged("PeakColumnData"); }
        }

        private ObservableCollection<UsageModel> offPeakColumnData;
        private ObservableCollection<UsageModel> OffPeakColumnData
        {
            get { return offPeakColumnData; }
            set { offPeakColumnData = value; OnPropertyChanged("OffPeakColumnData"); }
        }

        private ObservableCollection<UsageModel> lineData;
        private ObservableCollection<UsageModel> LineData
        {
            get { return lineData; }
            set { lineData = value; OnPropertyChanged("LineData"); }
        }


        /// <summary>
        /// Usage categories must match this exactly under the invariant culture, as a two-digit
        /// month and four-digit year, which parses to the first day of that month.
        /// </summary>
        string pattern = "MM/yyyy";
        /// <summary>
        /// Shared out target for the parse in ConfigureChartData, overwritten on each loop pass.
        /// </summary>
        DateTime parsedDate;

        public UsageDetailsPage(long? siteId = null)
        {
            NavigationPage.SetHasNavigationBar(this, true);
            _siteId = siteId;
            Initialize();
        }


        protected override void Initialize()
        {
            InitializeComponent();
            // Two rows are appended: a fixed-height row, 53 units on tablets and 50 on phones,
            // then an auto-sized row.
            AddToolbarItems();
            // Set the margin and height of the grid row according to the device type
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                usageDetailsStack.Padding = new Thickness(20, 5);
                usageGrid.RowDefinitions.Add(new RowDefinition{ Height = new GridLength(53)});
                usageGrid.RowDefinitions.Add(new RowDefinition{Height = new GridLength(1, GridUnitType.Auto)});
            }
            else
            {
                usageDetailsStack.Padding = new Thickness(10, 5);
                usageGrid.RowDefinitions.Add(new RowDefinition{ Height = new GridLength(50)});
                usageGrid.RowDefinitions.Add(new RowDefinition{Height = new GridLength(1, GridUnitType.Auto)});
            }               
        }

        protected override async void OnAppearing()
        {
            // The site list is fetched before the base call, so _siteId can be set by the time the
            // rest of the page runs.
            if (!_siteId.HasValue)
            {
                await GetCustSites();
            }
            base.OnAppearing();
            // In right-to-left layouts the daily stack moves to column 0 and the monthly stack to
            // column 2, and their alignments are swapped to match.
            if (ViewModel.LayoutDirection == "RTL")
            {
                Grid.SetColumn(dailyUsageStack, 0);
                dailyUsageStack.HorizontalOptions = LayoutOptions.StartAndExpand;
                Grid.SetColumn(monthlyUsageStack, 2);
                monthlyUsageStack.HorizontalOptions = LayoutOptions.EndAndExpand;
            }
        }

        protected override async void OnLoaded()
        {
            base.OnLoaded();

            if (_siteId.HasValue)
            {
                await App.ExecuteIfConnected(async () =>
                {
                    var showAlert = false;
                    try
                    {
                        // A return here still runs the finally block, which hides the indicator
                        // and sets IsBusy back to false.
                        if (ViewModel.IsBusy) return;
                        ViewModel.IsBusy = true;
                        ViewModel.IndicatorMsg = AppResources.LoadingIndicator;

                        layoutActivityIndicator.IsVisible = true;
                        await layoutActivityIndicator.ScaleTo(1,Constants.AnimationSpeed,Easing.CubicIn);
                    
                        //get usage data
                        var usageResponse = await App.CallMobileApiAuthenticatedAsync(App.MobileApi.BeginGetInvoiceUsageData,App.MobileApi.EndGetInvoiceUsageData, new Dictionary<string, string> {{"SiteID",_siteId.ToString()},{"SelectedDate",DateTime.Now.ToString("s")},{"Mode",ValtaTra.Engage.Portable.Enums.Source.Mobile.ToString()}}) as Usage;

                        // The result code is compared in upper case, so any casing of "success"
                        // passes.
                        if (usageResponse.ResultCode.ToUpper() == "SUCCESS")
                        {
                            ConfigureChartData(usageResponse);
                        }
                        else
                        {
                            // The result code is title-cased and parsed as a toast type; a code
                            // with no matching enum name makes Enum.Parse throw, and that lands in
                            // the catch block with the generic error toast.
                            Utils.ShowToast((ToastNotificationType)Enum.Parse(typeof(ToastNotificationType), Utils.ToTitleCase(usageResponse.ResultCode)), usageResponse.ResultMessage, Constants.ToastTimeSpan, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        showAlert = true;
                        Utils.LogError(ex, GetType().Name, "Error in UsageDetailsPage OnLoaded ");
                    }
                    finally
                    {
                        //hide the loading indicator
                        await layoutActivityIndicator.ScaleTo(0,Constants.AnimationSpeed,Easing.CubicOut);
                        layoutActivityIndicator.IsVisible = false;
                        ViewModel.IsBusy = false;
                    }
                    // The error toast is raised only after the finally block has hidden the
                    // indicator.
                    if(showAlert)
                        Utils.ShowToast(ToastNotificationType.Error, AppResources.ExceptionDesc,Constants.ToastTimeSpan, AppResources.ErrorText);
                });
            }
        }

        private async Task GetCustSites()
        {
            var showAlert = false;
            try
            {
                // A null result shows the no-site popup. A list with exactly one entry is adopted
                // silently, and any other count, zero included, opens the site picker modal.
                var sites = await App.CallMobileApiAuthenticatedAsync(App.MobileApi.BeginGetCustSiteList, App.MobileApi.EndGetCustSiteList) as Sites;

                if (sites != null)
                {             
                    if (sites.SitesList.Count == 1)
                    {                       
                        _siteId = sites.SitesList[0].Id;
                    }
                    else
                    {
                        await Navigation.PushModalAsync(new CustomerSiteListPage(sites.SitesList));
                    }
                }
                else
                {
                    var popUp = new PopupMessagePage(AppResources.NoSiteDesc);
                    await Navigation.PushPopupAsync(popUp);
                }
            }
            catch (Exception ex)
            {
                showAlert = true;
                Utils.LogError(ex, GetType().Name, "Error in UsageDetailsPage GetCustSites ");
            }
            finally
            {
                //hide the loading indicator
                await layoutActivityIndicator.ScaleTo(0,Constants.AnimationSpeed,Easing.CubicOut);
                layoutActivityIndicator.IsVisible = false;
                ViewModel.IsBusy = false;
            }
            if(showAlert)
                Utils.ShowToast(ToastNotificationType.Error,AppResources.ExceptionDesc,Constants.ToastTimeSpan, AppResources.ErrorText);
        }

        private void ConfigureChartData(Usage usageItems)
        {
            try
            {
                var peakData = new List<UsageModel>();
                var offPeakData = new List<UsageModel>();
                var lineData = new List<UsageModel>();

                // The y axis is rebuilt on each load, running from zero to the server-supplied
                // maximum.
                chart.SecondaryAxis = new Syncfusion.SfChart.XForms.NumericalAxis()
                {
                    Minimum = 0,
                    Maximum = usageItems.MaxYAxisValue
                };

                chart.SecondaryAxis.Title.Text = usageItems.YAxisTitle == null ? String.Empty : usageItems.YAxisTitle;


                foreach (var item in usageItems.InvoiceUsage)
                {               
                    // Items whose category does not parse are skipped entirely.
                    if(DateTime.TryParseExact(item.Category,pattern,System.Globalization.CultureInfo.InvariantCulture,System.Globalization.DateTimeStyles.None,out parsedDate))
                    {
                        
                        // Line points are moved 14 days forward, so a category of month and year
                        // lands on the 15th of that month rather than the 1st.
                        parsedDate = item.DisplayStyle.ToUpper() == "LINE"?parsedDate.AddDays(14):parsedDate;

                        var usageItem = new UsageModel(parsedDate, item.CategoryAlt,item.ReadValue,
                            item.ReadValueAlt, item.AvgDailyUsage, item.AvgDailyUsageAlt);
                    
                        // Among stacked columns, "PEAK" in any casing goes to the peak series and
                        // every other series name goes to off-peak. The series label takes the
                        // name of the last item added.
                        if (item.DisplayStyle.ToUpper() == "COLUMNSTACKED")
                        {
                            if (item.SeriesName.ToUpper() == "PEAK")
                            {
                                peakData.Add(usageItem);
                                peakColumnSeries.Label = item.SeriesName;
                            }
                            else if (item.DisplayStyle.ToUpper() == "COLUMNSTACKED")
                            {
                                offPeakData.Add(usageItem);
                                offPeakColumnSeries.Label = item.SeriesName;
                            }
                        }
                        else if (item.DisplayStyle.ToUpper() == "LINE")
                        {
                            lineData.Add(usageItem);
                            lineSeries.Label = item.SeriesName;
                        }
                    }

                     
                }

                // A series with no points keeps its previous source and is only hidden from the
                // legend. A filled series is bound through the XValue and YValue properties of
                // UsageModel.
                if (peakData.Count > 0)
                {
                    PeakColumnData = new ObservableCollection<UsageModel>(peakData);
                    peakColumnSeries.ItemsSource = PeakColumnData;
                    peakColumnSeries.XBindingPath = "XValue";
                    peakColumnSeries.YBindingPath = "YValue";
                }
                else
                {
                    peakColumnSeries.IsVisibleOnLegend = false;
                }

                if (offPeakData.Count > 0)
                {
                    OffPeakColumnData = new ObservableCollection<UsageModel>(offPeakData);
                    offPeakColumnSeries.ItemsSource = OffPeakColumnData;
                    offPeakColumnSeries.XBindingPath = "XValue";
                    offPeakColumnSeries.YBindingPath = "YValue";
                }
                else
                {
                    offPeakColumnSeries.IsVisibleOnLegend = false;
                }

                if (lineData.Count > 0)
                {
                    LineData = new ObservableCollection<UsageModel>(lineData);
                    lineSeries.ItemsSource = LineData;
                    lineSeries.XBindingPath = "XValue";
                    lineSeries.YBindingPath = "YValue";
                }
                else
                {
                    lineSeries.IsVisibleOnLegend = false;
                }
            }
            catch (Exception e)
            {
                Utils.LogError(e,GetType().Name,"Error in ConfigureChartData");
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Navigation to the dashboard is queued on the main thread, and returning true stops
            // the default back navigation.
            Device.BeginInvokeOnMainThread(() =>
            {
                ((RootPage)Parent?.Parent)?.NavigateTo(MenuType.Dashboard);
            });
            return true;
        }

        private void chart_SelectionChanged(object sender, Syncfusion.SfChart.XForms.ChartSelectionEventArgs e)
        {
            int selectedIndex = e.SelectedDataPointIndex;
            // A negative index means the selection was cleared, so the prompt label comes back and
            // the value labels are hidden.
            if (selectedIndex < 0)
            {
                lblBarSelectionText.IsVisible = true;
                lblMonthValue.IsVisible = false;
                lblMonthText.IsVisible = false;
                lblDayValue.IsVisible = false;
                lblDayText.IsVisible = false;
                return;
            }

            lblBarSelectionText.IsVisible = false;
            lblMonthValue.IsVisible = true;
            lblMonthText.IsVisible = true;
            lblDayValue.IsVisible = true;
            lblDayText.IsVisible = true;

            var selectedSeries = e.SelectedSeries;

            if (selectedSeries == null) return;

            // The series' ItemsSource is one of the ObservableCollection properties set in
            // ConfigureChartData, so the selected index reads the point from that same collection.
            var selectedSeriesItem = selectedSeries.ItemsSource as IList<UsageModel>;

            if (selectedSeriesItem == null) return;

            var monthVal = selectedSeriesItem[selectedIndex].XValueDisplay;

            var calVal = selectedSeriesItem[selectedIndex].YValueDisplay;

            var avgVal = selectedSeriesItem[selectedIndex].AvgDailyUsageDisplay;

            decimal outVal;
            // Values that parse as decimal are reformatted with an empty format string; anything
            // else is shown as the raw display text.
            lblMonthValue.Text = Decimal.TryParse(calVal, out outVal) ? outVal.ToString("") : calVal;
            lblMonthText.Text = AppResources.TotalMonthUsageText + " " + monthVal;
            lblDayValue.Text = Decimal.TryParse(avgVal, out outVal) ? outVal.ToString("") : avgVal;
            lblDayText.Text = AppResources.AvgUsagePerDayText;
        }

        void date_rangeChanged(object sender, Syncfusion.RangeNavigator.XForms.RangeChangedEventArgs e)
        {
            // The column axis window is shifted 15 days earlier than the navigator range, while
            // the line axis uses the range unchanged.
            dateTimeAxis.Minimum = e.ViewRangeStartDate.AddDays(-15);
            dateTimeAxis.Maximum = e.ViewRangeEndDate.AddDays(-15); 
            lineseriesXaxis.Minimum = e.ViewRangeStartDate;
            lineseriesXaxis.Maximum = e.ViewRangeEndDate; 
            if (e.ViewRangeStartDate.ToString("MM") != e.ViewRangeEndDate.ToString("MM"))
            {
                // Adding a day moves a month-end boundary into the next month before the month
                // numbers are subtracted. For example, a start in month 3 and an end in month 4
                // give 1, so the axis ticks monthly; a span from month 12 to month 1 gives -11 and
                // leaves the interval unchanged.
                if (int.Parse(e.ViewRangeEndDate.AddDays(1).ToString("MM")) - int.Parse(e.ViewRangeStartDate.AddDays(1).ToString("MM")) == 1)
                {
                    dateTimeAxis.Interval = 1;
                    dateTimeAxis.IntervalType = Syncfusion.SfChart.XForms.DateTimeIntervalType.Months;
                }               
            }         
        }     
    }
}
