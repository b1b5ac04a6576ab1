/*
 * Shows the signed-in customer's account summary: on load it checks the app version, fetches the
 * customer's finance details, fills the account, balance and latest-invoice labels, and scales
 * each section into view. The load and the invoice tap both run inside App.ExecuteIfConnected and
 * share ViewModel.IsBusy and the activity-indicator layout. Each shows the indicator, hides it
 * again in a finally block, and shows an error toast only after the indicator is gone. The invoice
 * id stored during the load is what the tap handler later uses, and the pay button hands
 * navigation to the root page's payment menu.
 */
using System;
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Models.Mobile;
using ValtaTra.Engage.Portable;
using MobileApp.Resx;
using Plugin.Toasts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : DashboardPageXaml
    {
        /// <summary>
        /// Stays 0 until a load succeeds, and the tap handler treats any value not above 0 as no
        /// invoice.
        /// </summary>
        private long invoiceID;

        public long InvoiceID
        {
            get { return invoiceID; }
            // Raises the change notification so bindings on InvoiceID pick up the new id.
            set { invoiceID = value; OnPropertyChanged("InvoiceID"); }
        }

        public DashboardPage()
        {
            // The theme resource is cast directly, so it must hold a Color.
            BarBackgroundColor = (Color)App.Current.Resources["PrimaryThemeMedium"];

            //to remove title bar in the page we can set the HasNavigationBar property to false
            NavigationPage.SetHasNavigationBar(this, true);
            // Runs the overridden Initialize below, which builds the XAML controls before anything
            // else uses them.
            Initialize();
        }

        protected override void Initialize()
        {
            InitializeComponent();
            // Toolbar items are added after InitializeComponent so the page's controls already
            // exist.
            AddToolbarItems();

            // The grandparent of this page must be a RootPage, otherwise the cast throws when the
            // button is pressed.
            btnPaynow.Command = new Command(async () =>
            {
                ((RootPage)Parent.Parent).NavigateTo(MenuType.Payment);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // For right-to-left layouts the account and invoice stacks swap grid columns and
            // alignment; there is no else branch, so left-to-right relies on the values set in
            // XAML.
            if (ViewModel.LayoutDirection == "RTL")
            {
                Grid.SetColumn(viewInvoiceStack, 1);
                viewInvoiceStack.HorizontalOptions = LayoutOptions.StartAndExpand;

                Grid.SetColumn(latestInvoiceStack, 2);
                latestInvoiceStack.HorizontalOptions = LayoutOptions.EndAndExpand;
                lblInvoiceHeading.HorizontalTextAlignment = TextAlignment.End;
                lblInvoiceDate.HorizontalTextAlignment = TextAlignment.End;
                lblInvoiceAmountDue.HorizontalTextAlignment = TextAlignment.End;

                Grid.SetColumn(accountNumberStack, 1);
                accountNumberStack.HorizontalOptions = LayoutOptions.StartAndExpand;

                Grid.SetColumn(accountNameStack, 2);
                accountNameStack.HorizontalOptions = LayoutOptions.EndAndExpand;
            }
        }

        /// <summary>
        /// The whole load runs only when App.ExecuteIfConnected lets it, and every exception inside
        /// the lambda is caught below.
        /// </summary>
        protected override async void OnLoaded()
        {
            base.OnLoaded();
            
            await App.ExecuteIfConnected(async () =>
            {
                var showAlert = false;
                try
                {
                    if (ViewModel.IsBusy) return;
                    ViewModel.IsBusy = true;

                    ViewModel.IndicatorMsg = AppResources.LoadingIndicator;
                    layoutActivityIndicator.IsVisible = true;
                    await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);

                    //check if there is new version of app to be update or  not
                    var versionCheck = await ViewModel.CheckAppVersion();
                    // An "ERROR" result in any letter case logs the user out, shows the message
                    // and stops before the finance details are fetched.
                    if (versionCheck.ResultCode.ToUpper() == "ERROR")
                    {
                        await App.Current.Logout();
                        Utils.ShowToast(ToastNotificationType.Error, versionCheck.ResultMessage, Constants.ToastTimeSpan, AppResources.ErrorText);
                        return;
                    }

                    // The Begin/End pair is handed to the authenticated call, and the result is
                    // cast with as, so a result of another type becomes null.
                    var invoice = await App.CallMobileApiAuthenticatedAsync(App.MobileApi.BeginGetCustFinanceDet,
                                App.MobileApi.EndGetCustFinanceDet) as Invoice;

                    InvoiceID = invoice.Id; //for going to the invoice

                    lblAccountNameValue.Text = App.CurrentUser?.AccountName;
                    // When the user has no party code, the account number falls back to the
                    // decrypted stored selected account.
                    lblAccountNumberValue.Text = string.IsNullOrEmpty(App.CurrentUser?.PartyCode) ? Security.Decrypt(Settings.SelectedAccount) : App.CurrentUser?.PartyCode;

                    //we are using ToUpper function on this variable in Android so we need to make sure initial vales are set
                    lblAmountDueHeading.Text += " (" + invoice.CurrencyCode + ")";
                    // The balance is parsed as a decimal and re-formatted with the configured
                    // currency format; if parsing fails the raw string is shown as received.
                    lblAmountDueValue.Text = decimal.TryParse(invoice.TotalBalance, out var amountInValue)
                        ? amountInValue.ToString(App.MobileConfiguration.Authenticated?.CurrencyFormat)
                        : invoice.TotalBalance;
                    //since the length of amount is dynamic we need to adjust the font size according to the amount
                    lblAmountDueValue.FontSize = lblAmountDueValue.Text.Length > 7 ? 35 : 48;
                    // The font size follows the text length: "1,234.50" has 8 characters and gets
                    // 35, while "120.00" has 6 and gets 48.
                    lblInvoiceHeading.Text = AppResources.LatestInvoiceText + " - " +
                                                     invoice.InvoiceNumber;
                    //dont show date of latest invoice if no latest invoice is found
                    if ((invoice.InvoiceDate != null) && (invoice.InvoiceDate != DateTime.MinValue))
                    {
                        // The date is parsed back from its string form; a failed parse leaves
                        // DateTime.MinValue in invoiceDateInValue.
                        DateTime.TryParse(invoice.InvoiceDate.ToString(), out DateTime invoiceDateInValue);
                        lblInvoiceDate.Text = invoiceDateInValue.ToString(AppResources.DateTimeFormat);
                    }
                    lblInvoiceAmountDue.Text = decimal.TryParse(invoice.InvoiceAmount, out var invoiceToAmount)
                        ? invoiceToAmount.ToString(App.MobileConfiguration.Authenticated?.CurrencyFormat)
                        : invoice.InvoiceAmount;
                    //if the total balance is "0.00" or "0" then we will disable the pay now functionality
                    if (invoice.TotalBalance == "0.00" || invoice.TotalBalance == "0")
                    {
                        btnPaynow.IsEnabled = false;
                    }
                    else
                    {
                        btnPaynow.IsEnabled = true;
                    }

                    //animation to fetch the style 
                    await gridAmountDue.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                    // Each scale is awaited in turn, so the sections appear one after another
                    // rather than together.
                    await amountDueStack.ScaleTo(1, Constants.AnimationSpeed, Easing.Linear);
                    await arrowStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                    await invoiceStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                    await accountDetailsStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);

                    //attempt to show the toast in case there is appsetting sent from the database
                    if (!string.IsNullOrEmpty(versionCheck.ResultMessage))
                    {
                        //if the app is not updated to the latest playstore the we will display the a toast of warning
                        Utils.ShowToast(versionCheck.ResultCode.ToUpper() == "WARNING" ? ToastNotificationType.Warning : ToastNotificationType.Info, versionCheck.ResultMessage, Constants.ToastTimeSpan, null);
                    }
                }
                catch (Exception ex)
                {
                    // Setting the flag defers the error toast until the finally block has hidden
                    // the indicator.
                    showAlert = true;
                    //caught uncaught exception and log it
                    Utils.LogError(ex, GetType().Name, "Error in DashboardPage OnLoaded " + App.CurrentUser?.PartyCode);
                }
                finally
                {
                    // The finally block also runs on the early returns inside the try, so the
                    // indicator is hidden and IsBusy cleared on every path through it.
                    await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                    layoutActivityIndicator.IsVisible = false;
                    ViewModel.IsBusy = false;
                }
                if (showAlert){
                    Utils.ShowToast(ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
                }
            });
        }

        /// <summary>
        /// Returning true consumes the hardware back press, so it does nothing on this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            //disable back button on page
            return true;
        }

        async void OnInvoiceTapped(object sender, EventArgs args)
        {
            await App.ExecuteIfConnected(async () =>
            {
                var showAlert = false;
                // This busy check sits outside the try, so returning here leaves the indicator and
                // IsBusy as they are.
                if (ViewModel.IsBusy) return;
                try
                {
                    // A positive id exists only after a successful load; otherwise the not-found
                    // toast is shown.
                    if (InvoiceID > 0)
                    {
                        ViewModel.IsBusy = true;
                        ViewModel.IndicatorMsg = AppResources.LoadingIndicator;
                        layoutActivityIndicator.IsVisible = true;
                        await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);

                        //need to goto the page
                        await ViewModel.GetSaveInvoice(InvoiceID);
                    }
                    else
                    {
                        showAlert = true;
                    }
                }
                catch (Exception ex)
                {
                    showAlert = true;
                    //caught uncaught exception and log it
                    Utils.LogError(ex, GetType().Name, "Error in DashboardPage OnInvoiceTapped " + App.CurrentUser?.PartyCode);
                }
                finally
                {
                    await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                    layoutActivityIndicator.IsVisible = false;
                    ViewModel.IsBusy = false;
                }

                // A missing invoice id and a caught exception both end in this same not-found
                // toast.
                if (showAlert)
                {
                    Utils.ShowToast(ToastNotificationType.Error, AppResources.InvoiceNotFoundText, Constants.ToastTimeSpan, AppResources.ErrorText);
                }
            });
        }
    }
}
