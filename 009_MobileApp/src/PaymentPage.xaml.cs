using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Models.Mobile;
using ValtaTra.Engage.Portable.Enums;
using MobileApp.Resx;
using Plugin.Toasts;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    public partial class PaymentPage : PaymentPageXaml
    {
        string _mobileHandlerUrl;

        // Text for amount due tooltip

        string amountDueTooltipText = string.Empty;

        /// <summary>
		/// Constructor
		/// </summary>
		public PaymentPage()
        {
            NavigationPage.SetHasNavigationBar(this, true);
            Initialize();
            // The en-GB culture fixes the separators shown in the entry, independent of the device
            // language. Up to three decimal places are allowed.
            entryAmount.Culture = new CultureInfo("en-GB");
            entryAmount.MaximumNumberDecimalDigits = 3;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            try
            {

                InitializeComponent();

                btnSubmitCyberSource.Clicked += OnSubmitClicked;
                btnSubmitOmanNet.Clicked += OnSubmitClicked;
                // Setup event handlers
                hiddenEntry.Focused += (sender, e) =>
                {
                    // Focusing the invisible 1x1 entry immediately unfocuses the page, which takes
                    // focus away from the amount field.
                    Unfocus();
                };

                AddToolbarItems(null);
            }
            catch (Exception x)
            {
                // Set error details
                Utils.LogError(x, GetType().Name, "Error in PaymentPage Initialize " + App.CurrentUser?.PartyCode);
            }
        }

        /// <summary>
        /// Handle Appearing event
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The short delay lets the page finish its first layout before columns are swapped and
            // data is loaded.
            await Task.Delay(50);

            // In right-to-left layouts, value and heading columns are swapped and their alignment
            // is mirrored, so headings sit on the right.
            if (ViewModel.LayoutDirection == "RTL")
            {
                Grid.SetColumn(lblDueDateValue, 0); Grid.SetColumn(lblDueDateHeading, 1);
                Grid.SetColumn(lblAccountNumberValue, 0); Grid.SetColumn(lblAccountNumberHeading, 1);

                Grid.SetColumn(lblAmountDueValue, 0); lblAmountDueValue.HorizontalOptions = LayoutOptions.StartAndExpand;
                Grid.SetColumn(lblAmountDueHeading, 1); lblAmountDueHeading.HorizontalOptions = LayoutOptions.EndAndExpand;

                Grid.SetColumn(lblOverdueAmountValue, 0); lblOverdueAmountValue.HorizontalOptions = LayoutOptions.StartAndExpand;
                Grid.SetColumn(lblOverdueAmountHeading, 1); lblOverdueAmountHeading.HorizontalOptions = LayoutOptions.EndAndExpand;

                Grid.SetColumn(entryAmount, 0); entryAmount.HorizontalOptions = LayoutOptions.StartAndExpand;
                Grid.SetColumn(lblAmountHeading, 1); lblAmountHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
            }

            GetPaymentInfo();
        }

        /// <summary>
        /// Retrieves the payment information and shows it
        /// </summary>
        async void GetPaymentInfo()
        {
            // Check if there is a valid network connection
            await App.ExecuteIfConnected(async () =>
            {
                bool showAlert = false;

                try
                {
                    // Set indicator
                    ViewModel.IsBusy = true;
                    ViewModel.IndicatorMsg = AppResources.LoadingIndicator;

                    layoutActivityIndicator.IsVisible = true;
                    await layoutActivityIndicator.ScaleTo(1d, Constants.AnimationSpeed, Easing.CubicIn);

                    // Retrieve payment info for user

                    Invoice invoice = await App.CallMobileApiAuthenticatedAsync<Message>(App.MobileApi.BeginGetPaymentInfo, App.MobileApi.EndGetPaymentInfo, null) as Invoice;


                    // Append the currency code only if it is missing, because this runs on every
                    // appearance and the label text persists. For example, "Amount Due" becomes
                    // "Amount Due (OMR)" once and stays that way on later visits.
                    lblMainAmountDueHeading.Text += lblMainAmountDueHeading.Text.Contains("(" + invoice.CurrencyCode + ")") ? string.Empty : " (" + invoice.CurrencyCode + ")";
                    // If TotalBalance does not parse, the raw server string is shown as it is
                    // instead of being formatted with CurrencyFormat.
                    lblMainAmountDueValue.Text = decimal.TryParse(invoice.TotalBalance, out decimal result) ? result.ToString(App.MobileConfiguration.Authenticated.CurrencyFormat) : invoice.TotalBalance;

                    //Show Invoice Date Values

                    if (invoice.InvoiceDueDate != null && invoice.InvoiceDueDate != null && invoice.InvoiceDueDate != DateTime.MinValue)
                    {
                        DateTime.TryParse(invoice.InvoiceDueDate.ToString(), out DateTime date);

                        lblDueDateValue.Text = date.ToString(AppResources.DateTimeFormat);
                    }

                    lblAccountNumberValue.Text = App.CurrentUser.PartyCode;

                    lblAmountDueHeading.Text += lblAmountDueHeading.Text.Contains("(" + invoice.CurrencyCode + ")") ? string.Empty : " (" + invoice.CurrencyCode + ")";
                    lblAmountDueValue.Text = decimal.TryParse(invoice.InvoiceAmount, out decimal amountResult) ? amountResult.ToString(App.MobileConfiguration.Authenticated.CurrencyFormat) : invoice.InvoiceAmount;

                    lblOverdueAmountHeading.Text += lblOverdueAmountHeading.Text.Contains("(" + invoice.CurrencyCode + ")") ? string.Empty : " (" + invoice.CurrencyCode + ")";
                    lblOverdueAmountValue.Text = decimal.TryParse(invoice.OverdueAmount, out decimal odResult) ? odResult.ToString(App.MobileConfiguration.Authenticated.CurrencyFormat) : invoice.OverdueAmount;

                    // The editable amount starts as the full outstanding balance, so the customer
                    // pays everything unless they change it.
                    entryAmount.Value = invoice.TotalBalance;

                    amountDueTooltipText = invoice.TooltipText;

                    // This parse has no fallback. A non-numeric TotalBalance throws here, lands in
                    // the catch below and shows the error toast. The buttons then keep their
                    // previous enabled state.
                    if (decimal.Parse(invoice.TotalBalance) <= 0)
                    {
                        btnSubmitCyberSource.IsEnabled = false;
                        btnSubmitOmanNet.IsEnabled = false;
                    }
                    else
                    {
                        btnSubmitCyberSource.IsEnabled = true;
                        btnSubmitOmanNet.IsEnabled = true;
                    }
                    await paymentDetailsStack.ScaleTo(1d, Constants.AnimationSpeed, Easing.SpringOut);
                    await accountNumberStack.ScaleTo(1d, Constants.AnimationSpeed, Easing.SpringOut);
                    await paymentFormStack.ScaleTo(1d, Constants.AnimationSpeed, Easing.SpringIn);
                }
                catch (Exception x)
                {
                    showAlert = true;
                    Utils.LogError(x, GetType().Name, "Error in PaymentPage GetPaymentInfo " + App.CurrentUser?.PartyCode);
                }
                finally
                {
                    // The indicator is hidden on both success and failure. The error toast is
                    // shown only after this, outside the try.
                    await layoutActivityIndicator.ScaleTo(0d, Constants.AnimationSpeed, Easing.CubicOut);
                    layoutActivityIndicator.IsVisible = false;
                    ViewModel.IsBusy = false;
                }

                // Show error
                if (showAlert)
                {
                    Utils.ShowToast(ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
                }
            });
        }

        /// <summary>
		/// Handle Tapped event
		/// </summary>
		async void OnAmountHeadingTapped(object sender, EventArgs args)
        {
            PopupMessagePage popupMessagePage = new PopupMessagePage(amountDueTooltipText);

            // Shows the tooltip text from the last successful load. Before that load it is empty.
            await Navigation.PushPopupAsync(popupMessagePage);
        }

        /// <summary>
		/// Handle Submit button clicked event
		/// </summary>
		async void OnSubmitClicked(object sender, EventArgs e)
        {
            // A value that does not parse leaves amountDue at 0, which takes the invalid-amount
            // branch. Zero and negative amounts are rejected before any gateway is chosen.
            decimal.TryParse(entryAmount.Value.ToString(), out decimal amountDue);
            if (amountDue > 0)
            {
                // The ClassId set in XAML selects the gateway. A button with any other ClassId
                // does nothing.
                switch (((Button)sender).ClassId)
                {
                    case "cyberSourcePayment":
                        await AnimateButtonPress(btnSubmitCyberSource);
                        ValidateAndProcessPayment(entryAmount.Value.ToString(), Gateway.MIGS);
                        break;
                    case "omanNetPayment":
                        await AnimateButtonPress(btnSubmitOmanNet);
                        ValidateAndProcessPayment(entryAmount.Value.ToString(), Gateway.MPGS);
                        break;
                }
            }
            else
            {
                Utils.ShowToast(ToastNotificationType.Error, AppResources.InvaildAmountText, Constants.ToastTimeSpan, AppResources.ErrorText);
                return;
            }
        }

        /// <summary>
        /// Animates the button press.
        /// </summary>
        /// <returns>The button press.</returns>
        /// <param name="visualElement">Visual element.</param>
        async Task<bool> AnimateButtonPress(VisualElement visualElement)
        {
            // Animate
            await visualElement.ScaleTo(0.95, 50, Easing.CubicOut);
            await visualElement.ScaleTo(1, 50, Easing.CubicIn);

            // Return true to tell the gesture recogniser to continue execution
            return true;
        }

        /// <summary>
        /// Validates the input and starts payment process
        /// </summary>
        /// <param name="amount">Payment amount.</param>
        /// <param name="paymentGateway">Payment gateway.</param>
        void ValidateAndProcessPayment(string amount, Gateway paymentGateway)
        {
            // Parse amount
            var paymentAmount = decimal.Parse(amount, Constants.EnforcedCulture);

            // This repeats the positive check because the entry value is read again after the
            // button animation.
            if (paymentAmount > 0)
            {
                ProcessPayment(paymentAmount, paymentGateway);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Starts payment process
        /// </summary>
        /// <param name="paymentAmount">Payment amount.</param>
        /// <param name="paymentGateway">Payment gateway.</param>
        async void ProcessPayment(decimal paymentAmount, Gateway paymentGateway)
        {
            await App.ExecuteIfConnected(async () =>
            {
                WebView paymentsView = null;

                // Rejects a second payment while any busy operation is running, such as a load
                // or an earlier submit, so two checkout pages cannot be pushed.
                if (ViewModel.IsBusy)
                {
                    return;
                }

                try
                {

                    // Set loading indicator
                    ViewModel.IsBusy = true;
                    ViewModel.IndicatorMsg = AppResources.LoadingIndicator;

                    layoutActivityIndicator.IsVisible = true;
                    await layoutActivityIndicator.ScaleTo(1d, Constants.AnimationSpeed, Easing.CubicIn);

                    _mobileHandlerUrl = App.MobileConfiguration.Authenticated.Payments.RENREBEX.MobileHandlerUrl;

                    // The amount is re-read from the entry, not taken from paymentAmount, and is
                    // sent with the current UI culture so the server can interpret its format.
                    Dictionary<string, string> paymentParams = new Dictionary<string, string>
                    {
                        ["PaymentAmount"] = entryAmount.Value.ToString(),
                        ["EntryCulture"] = CultureInfo.CurrentUICulture.ToString(),
                        ["Gateway"] = paymentGateway.ToString(),
                        ["PaymentPlatform"] = "MOBILEAPP"
                    };
                    // Get hash
                    // The server returns the payload and its hash. Both are passed to the handler
                    // page, which verifies the request.
                    HashResult Hashresult = await App.CallMobileApiAuthenticatedAsync<Message>(App.MobileApi.BeginHashRequest, App.MobileApi.EndHashRequest, paymentParams) as HashResult;

                    StringBuilder postData = new StringBuilder();
                    // A missing or empty hash aborts the payment through the catch below. That
                    // path only logs, so the customer sees no toast.
                    if (Hashresult != null && !string.IsNullOrEmpty(Hashresult.Hash))
                    {
                        // Build parameters
                        postData.Append("refPaymentInfo=");
                        // Both values are URL-encoded because they travel in the query string of
                        // the handler URL.
                        postData.Append(WebUtility.UrlEncode(Hashresult.Input));
                        postData.Append("&refSecure=");
                        postData.Append(WebUtility.UrlEncode(Hashresult.Hash));
                    }
                    else
                    {
                        throw new ArgumentException("Unable to hash message.");
                    }

                    // Build webview
                    paymentsView = new WebView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,

                        // Build update url with params includes.
                        // Param with key = refPaymentInfo includes trackId to make request.
                        // Param with key = refSecure includes hash to varify request.
                        Source = _mobileHandlerUrl + "?" + postData,
                    };

                    // The web view and the indicator are bound to opposite values of IsBusy, so
                    // exactly one of them is visible at any time.
                    paymentsView.SetBinding(VisualElement.IsVisibleProperty, "IsBusy", BindingMode.OneWay, new InverseBoolConverter());

                    // Add navigation event
                    paymentsView.Navigated += PaymentsView_Navigated;
                    string[] urlPatterns = new string[]
                    {
                        "cybersource.com/fp/",
                        "about:blank",
                        "staging.cdn-net.com"
                    };

                    // Any navigation whose URL is not in urlPatterns switches the indicator on and
                    // hides the page. URLs that match a pattern load without switching it on, so
                    // the web view stays visible during them.
                    paymentsView.Navigating += (sender, e) =>
                    {
                        // If show indicator
                        if (!e.Url.ContainsSet(urlPatterns) && ViewModel.IsNotBusy)
                        {
                            ViewModel.IsBusy = true;
                        }
                    };

                    // Build checkout page
                    var activityIndicatorView = new ActivityIndicatorPage();
                    ViewModel.IndicatorMsg = AppResources.LoadingIndicator;

                    var paymentActivityIndicatorView = new ContentView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Content = activityIndicatorView
                    };


                    paymentActivityIndicatorView.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

                    StackLayout paymentStackView = new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Children = { paymentsView, paymentActivityIndicatorView }
                    };

                    ContentPage checkoutPage = new ContentPage
                    {
                        Content = paymentStackView,
                        BindingContext = ViewModel,
                    }; 

                    await Navigation.PushAsync(checkoutPage);
                }
                catch (Exception x)
                {
                    // Catch and log error
                    Utils.LogError(x, GetType().Name, "Error in PaymentPage ProcessPayment " + App.CurrentUser?.PartyCode);
                    return;
                }
                finally
                {
                    await layoutActivityIndicator.ScaleTo(0d, Constants.AnimationSpeed, Easing.CubicOut);
                    layoutActivityIndicator.IsVisible = false;
                    // Clearing IsBusy here also matters to the checkout page, which shares this
                    // ViewModel. Its web view is bound to the inverse of IsBusy, so it only
                    // becomes visible once this runs.
                    ViewModel.IsBusy = false;
                }
            });
        }

        /// <summary>
		/// Occurs when the the hardware back button is pressed.
		/// </summary>
		protected override bool OnBackButtonPressed()
        {
            // Back always goes to the dashboard instead of popping. Returning true stops the
            // default back handling. This requires the page to sit two levels below a RootPage.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Go to main app menu with no parameters
                ((RootPage)Parent.Parent).NavigateTo(MenuType.Dashboard);
            });

            return true;
        }

        /// <summary>
		/// Occurs when the the page navigated.
		/// </summary>
		async void PaymentsView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Check if there is a valid network connection
            await App.ExecuteIfConnected(async () =>
            {
                try
                {
                    // Catch errors
                    Uri url = null;
                    if (!string.IsNullOrEmpty(e.Url))
                    {
                        url = new Uri(e.Url);
                    }
                    // Check if this is a return from payment gateway with result code included
                    string trackId = "";
                    // Only a URL whose query contains refResultCode counts as the gateway's
                    // return. Every other page load passes through here without any effect.
                    if (url != null && url.Query.IndexOf("refResultCode") > -1)
                    {
                        ViewModel.IsBusy = false;

                        // Parse parameters
                        Dictionary<string, string> queryParams = new Dictionary<string, string>();
                        // Substring(1) drops the leading '?'. For example,
                        // "?refResultCode=success&refResultMessage=Paid" yields two pairs. A pair
                        // without '=', or a repeated key, throws and ends in the error toast.
                        string[] pairs = url.Query.Substring(1).Split('&');

                        if (pairs.Length > 0)
                        {
                            foreach (string pair in pairs)
                            {
                                string[] kv = pair.Split('=');
                                queryParams.Add(WebUtility.UrlDecode(kv[0]), WebUtility.UrlDecode(kv[1]));
                            }
                        }

                        // Get details of result
                        await Navigation.PopAsync();

                        string resultCode = queryParams["refResultCode"];
                        string resultMessage = queryParams["refResultMessage"];

                        if (queryParams.ContainsKey("trackId"))
                        {
                            trackId = queryParams["trackId"];
                        }
                        else
                        {
                            trackId = null;
                        }

                        // An empty result code shows no toast at all. The indicator is still
                        // cleared in finally.
                        if (!string.IsNullOrEmpty(resultCode))
                        {
                            ToastNotificationType type;
                            string title;
                            // Matching ignores case. Any code other than success, warning or info,
                            // including an unknown one, is shown as an error.
                            switch (resultCode.ToLower())
                            {
                                case "success":
                                    type = ToastNotificationType.Success;
                                    title = AppResources.SuccessText;
                                    break;
                                case "warning":
                                    type = ToastNotificationType.Warning;
                                    title = AppResources.WarningText;
                                    break;
                                case "info":
                                    type = ToastNotificationType.Info;
                                    title = AppResources.InfoText;
                                    break;
                                default:
                                    type = ToastNotificationType.Error;
                                    title = AppResources.ErrorText;
                                    break;
                            }
                            if (trackId != null)
                            {
                                // The track id is added to the message only when the gateway
                                // returned one, so the customer can quote it.
                                resultMessage = resultMessage + " TrackId : " + trackId;
                            }
                            Utils.ShowToast(type, resultMessage, Constants.ToastTimeSpan, title);
                        }
                    }
                }
                catch (Exception x)
                {
                    // Catch and show error
                    Utils.LogError(x, GetType().Name, "Error in PaymentPage PaymentsView_Navigated " + App.CurrentUser?.PartyCode);
                    Utils.ShowToast(ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
                    return;
                }
                finally
                {
                    await layoutActivityIndicator.ScaleTo(0d, Constants.AnimationSpeed, Easing.CubicOut);
                    layoutActivityIndicator.IsVisible = false;
                    ViewModel.IsBusy = false;
                }
            });
        }
    }
#if false // another variant: CoreContentPage<> and PaymentPageViewModel exist nowhere; PaymentPageXaml.cs builds the class
    /// <summary>
    /// This gives the page a non-generic base type, so the XAML root element can name it.
    /// </summary>
    public class PaymentPageXaml : CoreContentPage<PaymentPageViewModel> { }
#endif
}
