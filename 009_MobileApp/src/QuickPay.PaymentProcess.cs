/*
 * Runs the quick-pay flow for this page. It first checks the entered OTP against the mobile API,
 * then opens a web view on the payment gateway URL with the payment details packed into one
 * encoded XML parameter, and finally reacts when the gateway redirects back with a result.
 * PaymentProcess pushes a page whose web view and loading indicator both bind to the view model's
 * IsBusy, so that one flag switches between them. PaymentsView_Navigated reads the result query
 * string, pops that page, shows a toast chosen by the result code, and refreshes overdue data only
 * after a success. Both methods run inside App.ExecuteIfConnected, and both hide the activity
 * layout and clear IsBusy in their finally blocks.
 */
using ValtaTra.Engage.Models.Mobile;
using ValtaTra.Engage.Portable.Enums;
using Plugin.Settings;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    public partial class QuickPay : QuickPayXaml
    {
        #region  Methods
        /// <summary>
        /// Declared async void, so callers cannot await it. Failures inside the try are logged and
        /// turned into a generic error toast rather than propagated.
        /// </summary>
        protected async void PaymentProcess(Gateway paymentGateway)
        {
            await App.ExecuteIfConnected(async () =>
            {
                // Set for a non-positive amount or a caught exception. The error toast it triggers
                // is shown only after the finally block has hidden the indicator.
                bool showAlert = false;
                // Records whether this call took the IsBusy flag, so the finally block clears only
                // a flag it set itself. A tap while another operation is busy leaves that
                // operation's flag alone.
                bool setBusy = false;
                try
                {
                    // Acts as a re-entry guard: when already busy, nothing runs and no toast is
                    // shown.
                    if (!ViewModel.IsBusy)
                    {
                        ViewModel.IsBusy = true;
                        setBusy = true;
                        ViewModel.IndicatorMsg = Resx.AppResources.ValidatingOTP;
                        layoutActivityIndicator.IsVisible = true;
                        await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);
                        decimal rt;
                        // The TryParse result is ignored. On failure rt stays 0, so an unparsable
                        // or empty amount falls to the non-positive branch and shows the generic
                        // error toast.
                        decimal.TryParse(entryAmount.Value.ToString(), out rt);
                        if (rt > 0)
                        {
                            await Task.Delay(3000);
                            var blnValidatedOTP = false;
                            // The mobile number is "00" plus the code and number with plus signs
                            // removed. For example, code "+971" with number "501234567" becomes
                            // "00971501234567".
                            var operationLogData = new Dictionary<string, string>()
                            {
                                { "PartyId", hdnPartyCode.Text },
                                { "MobileNo", "00"+(lblMobileCode.Text + entryMobileNumber.Text).Replace("+","")},
                                { "OTP", entryOTPNumber.Text},
                                { "CompanyCode", hdnOverCompany.Text},
                            };
                            // The result is cast with as. A null response, or any ResultCode other
                            // than exactly "SUCCESS", counts as an invalid OTP.
                            var objAssoMobileResp = await App.CallValidateOTPQuickPayAsync<Message>(App.MobileApi.BeginValidateOTP, App.MobileApi.EndValidateOTP, operationLogData) as ValtaTra.Engage.Models.BaseModel;
                            if (objAssoMobileResp != null && objAssoMobileResp.ResultCode == "SUCCESS")
                            {
                                blnValidatedOTP = true;
                            }
                            else
                            {
                                blnValidatedOTP = false;
                            }
                            if (blnValidatedOTP)
                            {
                                // Repeats the party, company, mobile number and OTP sent for
                                // validation, and adds the amount, the UI culture, the gateway
                                // enum name and fixed request-mode and platform markers. All of it
                                // reaches the gateway inside one XML parameter.
                                var operationLogData2 = new Dictionary<string, string>()
                                {
                                    { "PaymentAmount", entryAmount.Value.ToString()},
                                    { "EntryCulture", CultureInfo.CurrentUICulture.ToString()},
                                    { "Gateway", paymentGateway.ToString()},
                                    { "PartyId", hdnPartyCode.Text},
                                    { "CompanyCode", hdnOverCompany.Text},
                                    { "MobileNo", "00" + (lblMobileCode.Text + entryMobileNumber.Text).Replace("+","")},
                                    { "OTP", entryOTPNumber.Text},
                                    { "RequestMode", "QuickPay"},
                                    { "PaymentPlatform","MOBILEAPP"},
                                };

                                var reqParams = App.GenerateServiceParamsXml(operationLogData2);

                                // refPaymentInfo carries the XML, refSecure a fresh GUID for each
                                // attempt, and reqBy a fixed marker. Each value is URL-encoded so
                                // characters such as < or & in the XML cannot break the query
                                // string.
                                var stringBuilder = new StringBuilder();
                                stringBuilder.Append("refPaymentInfo=");
                                stringBuilder.Append(WebUtility.UrlEncode(reqParams));
                                stringBuilder.Append("&refSecure=");
                                stringBuilder.Append(WebUtility.UrlEncode(Guid.NewGuid().ToString()));
                                stringBuilder.Append("&reqBy=");
                                stringBuilder.Append(WebUtility.UrlEncode("QuickPay"));

                                var paymentsView = new WebView
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                };

                                // _mobileHandlerUrl is a field shared with the rest of the class
                                // and is set here just before the source is built.
                                _mobileHandlerUrl = Constants.QuickPayGateWayURL;

                                paymentsView.Source = _mobileHandlerUrl + "?" + stringBuilder;
                                // The inverse converter makes the web view visible only while
                                // IsBusy is false. The activity view is bound the other way, so
                                // the two swap on the single flag.
                                paymentsView.SetBinding(IsVisibleProperty, "IsBusy", BindingMode.OneWay, new InverseBoolConverter());
                                var urlPatterns = new String[] { "cybersource.com/fp/", "about:blank", "staging.cdn-net.com" };
                                paymentsView.Navigated += PaymentsView_Navigated;

                                // Any navigation to a URL that ContainsSet does not match against
                                // urlPatterns marks the view model busy. This hides the web view
                                // behind the loading indicator until the Navigated handler clears
                                // the flag.
                                paymentsView.Navigating += (sender, e) =>
                                {
                                    if (!e.Url.ContainsSet(urlPatterns) && ViewModel.IsNotBusy)
                                    {
                                        ViewModel.IsBusy = true;
                                    }
                                };
                                var activityControl = new ActivityIndicatorPage();
                                ViewModel.IndicatorMsg = Resx.AppResources.LoadingIndicator;
                                var activityView = new ContentView
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                    Content = activityControl
                                };

                                activityView.SetBinding(IsVisibleProperty, "IsBusy");
                                var stackLayout = new StackLayout
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                    Children = { paymentsView, activityView }
                                };

                                var objContentPage = new ContentPage
                                {
                                    Content = stackLayout
                                };
                                // Binding the pushed page to the same ViewModel makes both views
                                // follow the IsBusy changes made here and in the handlers.
                                objContentPage.BindingContext = ViewModel;
                                // Once PushAsync returns, the finally block clears IsBusy, which
                                // reveals the web view and hides its indicator.
                                await Navigation.PushAsync(objContentPage);
                            }
                            else
                            {
                                Utils.ShowToast(Plugin.Toasts.ToastNotificationType.Error, Resx.AppResources.InvalidOtp, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                            }
                        }
                        else
                        {
                            showAlert = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    showAlert = true;
                    Utils.LogError(ex, GetType().Name, "Error in Quick Pay PaymentProcess " + entryAccountNumber.Text + " " + entryMobileNumber.Text);
                }
                finally
                {
                    // Runs even when the busy guard skipped the work, so the indicator is hidden
                    // no matter which call showed it.
                    await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                    layoutActivityIndicator.IsVisible = false;
                    if (setBusy)
                        ViewModel.IsBusy = false;
                }

                if (showAlert)
                {
                    Utils.ShowToast(Plugin.Toasts.ToastNotificationType.Error, Resx.AppResources.ExceptionDesc, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                }
            });
        }

        /// <summary>
        /// Runs after every navigation of the gateway web view. Only a query containing
        /// refResultCode is treated as the gateway's return. Other pages still reach the finally
        /// block, which clears IsBusy and so shows the web view again after each load.
        /// </summary>
        private async void PaymentsView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Declared outside the lambda so the success outcome can be read after
            // ExecuteIfConnected completes.
            bool respStatus = false;
            await App.ExecuteIfConnected(async () =>
            {
                try
                {
                    Uri uri = null;

                    if (!String.IsNullOrEmpty(e.Url))
                    {
                        uri = new Uri(e.Url);
                    }
                    var trackId = "";
                    if (uri != null && uri.Query.IndexOf("refResultCode") > -1)
                    {
                        ViewModel.IsBusy = false;
                        var queryParams = new Dictionary<string, string>();
                        // Substring(1) drops the leading "?" and each pair is split on "=". For
                        // example, "?refResultCode=Success&refResultMessage=Paid%20ok" yields two
                        // decoded entries. A repeated key or a pair without "=" throws into the
                        // catch and produces the generic error toast.
                        foreach (string s in uri.Query.Substring(1).Split('&'))
                        {
                            var arr = s.Split('=');
                            queryParams.Add(WebUtility.UrlDecode(arr[0]), WebUtility.UrlDecode(arr[1]));
                        }
                        // The page is popped before the result keys are read. A missing
                        // refResultCode or refResultMessage therefore throws after the web page
                        // has already closed.
                        await Navigation.PopAsync();
                        var refResultCode = queryParams["refResultCode"];
                        var refResultMessage = queryParams["refResultMessage"];
                        if (queryParams.ContainsKey("trackId"))
                        {
                            trackId = queryParams["trackId"];
                        }
                        else
                        {
                            trackId = null;
                        }

                        // An empty result code closes the page without showing any toast.
                        if (!String.IsNullOrEmpty(refResultCode))
                        {
                            Plugin.Toasts.ToastNotificationType toastType;
                            string toastTitle;
                            // Matching is case-insensitive through ToLower. Only "success" sets
                            // respStatus, and unknown codes are shown as errors.
                            switch (refResultCode.ToLower())
                            {
                                case "success":
                                    toastType = Plugin.Toasts.ToastNotificationType.Success;
                                    toastTitle = Resx.AppResources.SuccessText;
                                    respStatus = true;
                                    break;
                                case "warning":
                                    toastType = Plugin.Toasts.ToastNotificationType.Warning;
                                    toastTitle = Resx.AppResources.WarningText;
                                    break;
                                case "info":
                                    toastType = Plugin.Toasts.ToastNotificationType.Info;
                                    toastTitle = Resx.AppResources.InfoText;
                                    break;
                                default:
                                    toastType = Plugin.Toasts.ToastNotificationType.Error;
                                    toastTitle = Resx.AppResources.ErrorText;
                                    break;
                            }
                            // A track id is appended to the message, for example "Paid ok TrackId
                            // : 123".
                            if (trackId != null)
                            {
                                refResultMessage = refResultMessage + " TrackId : " + trackId;
                            }
                            // The result toast stays up twice as long as the usual error toasts.
                            Utils.ShowToast(toastType, refResultMessage, Constants.ToastTimeSpan * 2, toastTitle);
                        }


                    }
                }
                catch (Exception ex)
                {
                    Utils.LogError(ex, GetType().Name, "Error in Quick Pay PaymentsView_Navigated ");
                    Utils.ShowToast(Plugin.Toasts.ToastNotificationType.Error, Resx.AppResources.ExceptionDesc, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                }
                finally
                {
                    await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                    layoutActivityIndicator.IsVisible = false;
                    ViewModel.IsBusy = false;
                }

            });
            // Overdue data is refreshed only when the gateway reported success, and only after the
            // connected work, including its finally block, has finished.
            if (respStatus)
                GetCustomerOverDue();
        }
        #endregion
    }
}
