/*
 * Fetches the customer's transactions from the mobile API, groups them by month, and shows them in
 * a list view that loads seven month groups at a time. OnLoaded and the pull-to-refresh command
 * both call GetStatements. It rebuilds _statements, which holds every group, and
 * statementsCollection, which holds the groups shown so far, then binds the latter to the list.
 * The load-more command then appends the next slice through LoadStatements. ViewModel.IsBusy is
 * shared by the initial load and invoice taps, and each path shows the activity indicator and then
 * hides it; failures are logged and end in an error toast.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Models.Mobile;
using MobileApp.Models;
using MobileApp.Resx;
using Plugin.Connectivity;
using Plugin.Toasts;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    public partial class StatementsListPage : StatementsListPageXaml
    {
        /// <summary>
        /// Groups currently bound to the list; it starts empty on each GetStatements call and grows
        /// one page per LoadStatements call.
        /// </summary>
        ObservableCollection<GroupedStatementModel> statementsCollection { get; set; }

        /// <summary>
        /// Every group built from the last response, the source that LoadStatements pages through.
        /// </summary>
        List<GroupedStatementModel> _statements;

        public StatementsListPage()
        {
            NavigationPage.SetHasNavigationBar(this, true);

            Initialize();
        }

        protected override void Initialize()
        {
            InitializeComponent();

            AddToolbarItems();
           
            // Pull-to-refresh reloads everything, and IsRefreshing is cleared inside the connected
            // callback only after GetStatements has replaced both collections.
            lvStatements.RefreshCommand = new Command(async () =>
            {
                await App.ExecuteIfConnected(async () =>
                {
                    await GetStatements();
                    lvStatements.IsRefreshing = false;
                });
            });

            // Load-more waits 50 ms and then appends the next page of groups to the bound
            // collection.
            lvStatements.LoadMoreCommand = new Command(async () =>
            {
                await App.ExecuteIfConnected(async () =>
                {
                    await Task.Delay(50);
                    LoadStatements();
                });
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // The XAML defines columns 0 and 1, so this RTL swap places the value in column 0 and
            // the heading in column 1.
            if (ViewModel.LayoutDirection == "RTL")
            {
                Grid.SetColumn(lblBalanceValue, 0);
                Grid.SetColumn(lblBalanceHeading, 1);
            }
        }

        protected override async void OnLoaded()
        {
            base.OnLoaded();

            await App.ExecuteIfConnected(async () =>
            {
                // Returns early while another load or invoice download is running; GetStatements
                // clears IsBusy in its finally block.
                if (ViewModel.IsBusy)
                {
                    return;
                }
                 
                ViewModel.IsBusy = true;
                ViewModel.IndicatorMsg = AppResources.LoadingIndicator;
                layoutActivityIndicator.IsVisible = true;

                await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);
                await GetStatements();
            });
        }

        async Task GetStatements()
        {
            // Fresh collections on every call, so a refresh drops earlier pages; the list keeps
            // showing the old ItemsSource until the new collection is assigned below.
            statementsCollection = new ObservableCollection<GroupedStatementModel>();
            _statements = new List<GroupedStatementModel>();

            bool showAlert = false;

            try
            {
                var response = await App.CallMobileApiAuthenticatedAsync<Message>(App.MobileApi.BeginGetCustTrans, App.MobileApi.EndGetCustTrans);
               
                // Any response that is not Statements, including null, falls to the else branch
                // and shows the no-statements popup.
                var statementItems = response as Statements;
                if (statementItems != null)
                {
                    // True only during the first pass of the month loop and cleared at the end of
                    // that pass.
                    bool balanceItemAdded = true;         

                    foreach (var item in statementItems.MonthItemValues)
                    {
                        if (balanceItemAdded)
                        {
                            decimal runningBalace;
                            // The balance label takes the first month's RunningBalance. A value
                            // that parses as decimal is formatted with the configured currency
                            // format, and any other text is shown as received.
                            lblBalanceValue.Text = decimal.TryParse(item.RunningBalance, out runningBalace) ? runningBalace.ToString(App.MobileConfiguration.Authenticated.CurrencyFormat) : item.RunningBalance;
                        }
                        
                        // When StatementsList is empty, the popup is pushed only on the first
                        // month entry.
                        if (statementItems.StatementsList.Count > 0)
                        {                     
                            var group = new GroupedStatementModel
                            {
                                HeaderName = item.MonthName,
                                HeaderBG = (Color)Application.Current.Resources["LightGray"],
                                LayoutOption = ViewModel.LayoutDirection == "RTL" ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand                              
                            };

                            // Each month scans the whole row list and matches on MonthName. A
                            // month with no rows yields an empty group, and rows whose month
                            // matches no entry are not shown.
                            foreach (ValtaTra.Engage.Models.Statement row in statementItems.StatementsList)
                            {
                                if (row.MonthName == item.MonthName)
                                {
                                    // In RTL the two columns swap and the alignments reverse;
                                    // every row is marked downloadable, and OnTap still requires
                                    // the invoice type.
                                    group.Add(new StatementModel
                                    {
                                        Id = row.Id,
                                        TranType = row.TranType,
                                        TranDate = row.TranDate,
                                        Descr = row.Descr,
                                        TranAmount = row.TranAmount,
                                        Icon = row.Icon,
                                        ColumnOne = ViewModel.LayoutDirection == "RTL" ? 1 : 0,
                                        ColumnTwo = ViewModel.LayoutDirection == "RTL" ? 0 : 1,
                                        IsDownloadable = true,
                                        ColumnOneDirection = ViewModel.LayoutDirection == "RTL" ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand,
                                        ColumnTwoDirection = ViewModel.LayoutDirection == "RTL" ? LayoutOptions.StartAndExpand : LayoutOptions.EndAndExpand,
                                        XTextAlignment = ViewModel.LayoutDirection == "RTL" ? TextAlignment.End : TextAlignment.Start
                                    });
                                }
                            }
                            _statements.Add(group);
                        }
                        else if (balanceItemAdded)
                        {
                            var messagePage = new PopupMessagePage(AppResources.NoStatementDesc);
                            await Navigation.PushPopupAsync(messagePage);
                        }                            

                        balanceItemAdded = false;
                    }

                    // With statementsCollection empty this loads the first page: for 10 months,
                    // groups 1–7 appear now and load-more later adds 8–10.
                    LoadStatements();
                    lvStatements.ItemsSource = statementsCollection;
                  
                    // The balance and list animate in only after the list has been bound.
                    await currentBalanceStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                    await lvStatements.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                }
                else
                {
                    var messagePage = new PopupMessagePage(AppResources.NoStatementDesc);
                    await Navigation.PushPopupAsync(messagePage);
                }                
            }
            catch (Exception ex)
            {
                // The toast is deferred until after the finally block has hidden the indicator and
                // cleared IsBusy.
                showAlert = true;
                Utils.LogError(ex, GetType().Name, "Error in StatementsListPage GetStatements ");
            }
            finally
            {
                await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                layoutActivityIndicator.IsVisible = false;
                ViewModel.IsBusy = false;
            }
            
            if (showAlert)
            {
                Utils.ShowToast(ToastNotificationType.Error, AppResources.ExceptionDesc,
                    Constants.ToastTimeSpan, AppResources.ErrorText);
            }
        }

        private void LoadStatements()
        {
            // The number of groups already shown is the skip count: with 7 shown, this takes
            // groups 8–14, and once all are shown it adds nothing.
            var data = Get(statementsCollection.Count(), 7);

            foreach (var item in data)
            {
                statementsCollection.Add(item);
            }
        }

        IEnumerable<GroupedStatementModel> Get(int skip, int take)
        {
            // Lazy LINQ over _statements, enumerated right away by LoadStatements.
            return _statements.Skip(skip).Take(take);
        }

        protected override bool OnBackButtonPressed()
        {
            // Back goes to the dashboard through the RootPage two parents up instead of popping
            // the page; returning true suppresses the default back action.
            Device.BeginInvokeOnMainThread(() => ((RootPage) Parent.Parent).NavigateTo(MenuType.Dashboard));
            return true;
        }

        private async void OnTap(object sender, ItemTappedEventArgs e)
        {
            await App.ExecuteIfConnected(async () =>
            {
                if (ViewModel.IsBusy)
                {
                    return;
                }

                bool showAlert = false;
            
                try
                {
                    // A tapped item that is not a StatementModel throws here and ends in the catch
                    // block's error toast.
                    var item = (StatementModel) e.Item;

                    // Only rows whose TranType equals the localized invoice text start a download,
                    // and other taps do nothing.
                    if (item != null && item.TranType == AppResources.InvoiceText && item.IsDownloadable)
                    {
                        if (ViewModel.IsBusy)
                        {
                            return;
                        }

                        ViewModel.IsBusy = true;
                        ViewModel.IndicatorMsg = AppResources.LoadingIndicator;
                        layoutActivityIndicator.IsVisible = true;

                        await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);
                        await ViewModel.GetSaveInvoice(item.Id);
                    }
                }
                catch (Exception ex)
                {
                    showAlert = true;
                    Utils.LogError(ex, GetType().Name, "Error in StatementsListPage OnTap ");
                }
                finally
                {
                    // The finally block also runs when the tap started no download, so the
                    // indicator is hidden and IsBusy cleared on every tap that passes the first
                    // busy check.
                    await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                    layoutActivityIndicator.IsVisible = false;
                    ViewModel.IsBusy = false;
                }

                if (showAlert)
                {
                    Utils.ShowToast(ToastNotificationType.Error, AppResources.ExceptionDesc,
                        Constants.ToastTimeSpan, AppResources.ErrorText);
                }
            });
        }

        /// <summary>
        /// A month group of statement rows, carrying the header text, background and alignment that
        /// GetStatements sets.
        /// </summary>
        private class GroupedStatementModel : ObservableCollection<StatementModel>
        {
            public string HeaderName { get; set; }

            public Color HeaderBG { get; set; }

            public LayoutOptions LayoutOption { get; set; }
        }
    }
}
