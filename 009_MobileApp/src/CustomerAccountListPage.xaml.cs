/*
 * Lists the signed-in user's customer accounts and records the chosen one before making RootPage
 * the app's main page. On load, a connectivity-guarded call fetches the accounts. A single account
 * is selected automatically; otherwise the list is filled with models laid out for left-to-right
 * or right-to-left text. Tapping an item stores the encrypted account id and number in Settings
 * and replaces the main page. Loading and tapping share ViewModel.IsBusy, so one is ignored while
 * the other runs, and both hide the activity indicator in a finally block before any error toast
 * appears.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.ServiceModel;
using ValtaTra.Engage.Models.Mobile;
using ValtaTra.Engage.Portable;
using Plugin.Toasts;

namespace MobileApp
{
    /// <summary>
    /// CustomerAccount list page
    /// </summary>
    public partial class CustomerAccountListPage : CustomerAccountListPageXaml
    {
        /// <summary>
        /// Items bound to lvAccounts; rebuilt on every fetch and left empty when one account is
        /// auto-selected or the result is null.
        /// </summary>
        private List<CustomerAccountModel> _accounts;

        public CustomerAccountListPage()
        {
            NavigationPage.SetHasNavigationBar(this, true);
            // Initialize creates the XAML controls, so it must run before any named control such
            // as lvAccounts or layoutActivityIndicator is used.
            Initialize();
        }

        /// <summary>
        /// Override init custom referneces.
        /// </summary>
        protected override void Initialize()
        {
            InitializeComponent();
            AddToolbarItems();
        }

        /// <summary>
        /// Page LoadedEvent event
        /// </summary>
        protected async override void OnLoaded()
        {
            base.OnLoaded();

            // The IsBusy check inside the callback makes a load started during a tap, or during
            // another load, return at once.
            await App.ExecuteIfConnected(async () => {

                // Activity Indicator
                if (ViewModel.IsBusy) return;
                ViewModel.IsBusy = true;
                ViewModel.IndicatorMsg = Resx.AppResources.LoadingIndicator;
                layoutActivityIndicator.IsVisible = true;
                // The indicator is shown here, and GetCustAccounts' finally block hides it and
                // clears IsBusy, so these steps stay paired.
                await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);

                // Do actual work...
                await GetCustAccounts();
            });
        }

        /// <summary>
        /// Get Customer accounts
        /// </summary>
        /// <returns></returns>
        private async Task GetCustAccounts()
        {
            var showAlert = false;

            try
            {
                // Reset before the call so a repeated load never appends to earlier results.
                _accounts = new List<CustomerAccountModel>();
                // The result is cast with as, so any other type gives null; nothing is listed and
                // no toast is shown.
                var custAccounts = (await App.CallMobileApiAuthenticatedAsync(App.MobileApi.BeginGetCustAccounts, App.MobileApi.EndGetCustAccounts) as ValtaTra.Engage.Models.CustomerAccounts);
                if (custAccounts != null)
                {
                    // Exactly one account is stored and opened as if tapped; zero accounts fall
                    // through to the else branch and bind an empty list.
                    if (custAccounts.AccountsList.Count == 1) // select one account and navigate page
                    {
                        // Both values are stored encrypted; OnBackButtonPressed only tests
                        // SelectedId for emptiness.
                        Settings.SelectedId = Security.Encrypt(custAccounts.AccountsList[0].AccountId.ToString());
                        Settings.SelectedAccount = Security.Encrypt(custAccounts.AccountsList[0].AccountNo);
                        App.Current.MainPage = new RootPage();
                    }
                    else
                    {
                        foreach (var account in custAccounts.AccountsList)
                        {
                            // With LayoutDirection "RTL", ColumnOne is 1 and ColumnTwo 0, with the
                            // first column end-aligned; any other value gives 0 and 1 with start
                            // alignment. AccountName "Main" and AccountNo "123" give CustomerName
                            // "Main (123)".
                            _accounts.Add(new CustomerAccountModel
                            {
                                Id = account.AccountId,
                                AccountNumber = account.AccountNo,
                                CustomerName = account.AccountName + " (" + account.AccountNo + ")",
                                TotalBalance = account.CustomerBalance,
                                ColumnOne = (ViewModel.LayoutDirection == "RTL") ? 1 : 0,
                                ColumnTwo = (ViewModel.LayoutDirection == "RTL") ? 0 : 1,
                                ColumnOneDirection = (ViewModel.LayoutDirection == "RTL") ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand,
                                ColumnTwoDirection = (ViewModel.LayoutDirection == "RTL") ? LayoutOptions.StartAndExpand : LayoutOptions.EndAndExpand,
                                XTextAlignment = (ViewModel.LayoutDirection == "RTL") ? TextAlignment.End : TextAlignment.Start
                            });
                        }
                        lvAccounts.ItemsSource = _accounts;
                        // Heading and list are scaled up one after the other, each awaited.
                        await headingeStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                        await lvAccounts.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only a flag is set here so the toast appears after the finally block has hidden
                // the indicator.
                showAlert = true;
                // If CurrentUser is null, the null-conditional yields null and the message ends
                // without a party code.
                Utils.LogError(ex, GetType().Name, "Error in CustomerAccount GetCustAccounts " + App.CurrentUser?.PartyCode); // Log error
            }
            finally
            {
                // Activity Indicator
                await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                layoutActivityIndicator.IsVisible = false;
                ViewModel.IsBusy = false;
            }

            // Show Alert
            if (showAlert)
                Utils.ShowToast(ToastNotificationType.Error, Resx.AppResources.ExceptionDesc, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
        }

        /// <summary>
        /// List item tap event to save account Id and open customer overview page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnTap(object sender, ItemTappedEventArgs e)
        {
            await App.ExecuteIfConnected(async () => {

                var showAlert = false;

                // Returning before the try skips the finally block, so a running load keeps its
                // indicator and IsBusy state.
                if (ViewModel.IsBusy) return;
                try
                {
                    // A non-model item throws here and is caught, producing a logged error and a
                    // toast.
                    var item = (CustomerAccountModel)e.Item;

                    // Do work
                    ViewModel.IsBusy = true;
                    ViewModel.IndicatorMsg = Resx.AppResources.LoadingIndicator; // set indicator msg

                    // Save account Id
                    Settings.SelectedId = Security.Encrypt(item.Id.ToString());
                    // The settings are written before the main page is replaced, so RootPage can
                    // read the selection.
                    Settings.SelectedAccount = Security.Encrypt(item.AccountNumber);

                    // Navigate to root page
                    App.Current.MainPage = new RootPage();

                    // Activity indicator start animation
                    layoutActivityIndicator.IsVisible = true;
                    await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);

                } catch (Exception ex) {
                    showAlert = true;
                    Utils.LogError(ex, GetType().Name, "Error in CustomerAccount OnTap " + App.CurrentUser?.PartyCode);

                } finally {

                    // Activity Indicator
                    await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                    layoutActivityIndicator.IsVisible = false;
                    ViewModel.IsBusy = false;
                }

                // Show Alert
                if (showAlert)
                    Utils.ShowToast(ToastNotificationType.Error, Resx.AppResources.ExceptionDesc, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
            });
        }


        /// <summary>
        /// Override to disable backpress home button
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            if (!string.IsNullOrEmpty(Settings.SelectedId))
                App.Current.MainPage = new RootPage();
            // Returning true always consumes the back press; the page is left only when an account
            // id is already stored.
            return true;
        }

    }
}
