/*
 * Drives a sign-up screen in three stages: the mobile number is checked locally, then SendOTP
 * looks up the customer's company from the account number, checks registration status and asks the
 * server to send a one-time code; ValidateOTP checks the code the user types; and the register
 * button calls Register. Button handlers are attached in OnLoaded, and each stage reveals the next
 * panel (otpStack, then RegisterStack) only on success. SendOTP stores the party code and company
 * in the hidden labels hdnPartyCode and hdnOverCompany, and ValidateOTP reads them back, so
 * validation depends on a successful send. Each server step shares ViewModel.IsBusy and the
 * activity indicator, so only one request runs at a time.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValtaTra.Engage.Models;
using MobileApp.Resx;
using Plugin.Toasts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    /// <summary>
    /// SignUpPage - used for Signup and and verify OTP. Inherit from SignUpPageXaml page
    /// </summary>
    /// <seealso cref="MobileApp.SignUpPageXaml" />
    public partial class SignUpPage : SignUpPageXaml
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SignUpPage" /> class.
        /// </summary>
        public SignUpPage()
        {
            // The title is set before Initialize, so it comes from the localized resources rather
            // than the XAML.
            Title = AppResources.SignupText;
            Initialize();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            // The controls must exist before the padding below is set; userIconView is null until
            // InitializeComponent has run.
            InitializeComponent();
            // Only Android and iOS get a platform top offset for the user icon (-15 and 5). Other
            // platforms keep the padding from the XAML.
            if (Device.RuntimePlatform == "Android")
            {
                userIconView.Padding = new Thickness(0, -15, 0, 0);
            }
            else if (Device.RuntimePlatform == "iOS")
            {
                userIconView.Padding = new Thickness(0, 5, 0, 0);
            }
        }

        /// <summary>
        /// Method invoked on the  to become visible.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            #region  for RTL
            // In right-to-left mode the grid's columns are rebuilt. The account entry takes the
            // star-sized column 0, and the status icon sits in a fixed 35-unit column 1 on the far
            // side. The message label stays in column 0 and is pushed to the end.
            if (ViewModel.LayoutDirection == "RTL")
            {
                registerGrid.ColumnDefinitions.Clear();
                registerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                registerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });
                Grid.SetColumn(entryAccountNumber, 0);
                Grid.SetColumn(userSuccessErrorIcon, 1);
                // The icon text is aligned to the end and centred vertically so it lines up with
                // the entry in the narrow column.
                userSuccessErrorIcon.HorizontalTextAlignment = TextAlignment.End;
                userSuccessErrorIcon.VerticalTextAlignment = TextAlignment.Center;

                Grid.SetColumn(lblAccountNumberMsg, 0);
                lblAccountNumberMsg.HorizontalOptions = LayoutOptions.End;
            }
            #endregion
        }
        /// <summary>
        /// Invoked when the <see cref="SignUpPage" /> page is loaded.
        /// </summary>
        protected override async void OnLoaded()
        {
            // The outer try catches failures from ExecuteIfConnected itself, which the inner
            // handler does not cover. It only logs them and shows no toast.
            try
            {
                base.OnLoaded();

                await App.ExecuteIfConnected(async () =>
                {
                    bool showAlert = false;
                    try
                    {
                        // This check sits inside the try, so an early return still runs the
                        // finally block. That block hides the indicator and sets IsBusy back to
                        // false, even though this call did not set it.
                        if (ViewModel.IsBusy)
                        {
                            return;
                        }
                        ViewModel.IsBusy = true;

                        ViewModel.IndicatorMsg = AppResources.LoadingIndicator;
                        layoutActivityIndicator.IsVisible = true;
                        await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);
                        // Handlers are attached here, during the load, and not in the constructor,
                        // so the buttons respond only after a load has run.
                        btnSendOTP.Clicked += async (sender, e) =>
                        {
                            await btnSendOTP.ScaleTo(0.95, 50, Easing.CubicOut);
                            await btnSendOTP.ScaleTo(1, 50, Easing.CubicIn);
                            // The party code is cleared on every send attempt. If the lookup then
                            // fails, ValidateOTP is sent an empty PartyId rather than one from an
                            // earlier account.
                            hdnPartyCode.Text = "";
                            if (!string.IsNullOrEmpty(entryMobileNumber.Text))
                            {
                                // The trimmed length must be 7 to 10 characters. For example, "
                                // 501234567 " trims to 9 and passes, while "123456" (6) is
                                // rejected. A null or empty field gets the required-fields message
                                // instead.
                                var mobileLength = entryMobileNumber.Text.Trim().Length;
                                if (mobileLength > 6 && mobileLength < 11)
                                {
                                    // The send is started without being awaited, so the click
                                    // handler ends while the request is still running.
                                    SendOTP();
                                }
                                else
                                {
                                    Utils.ShowToast(ToastNotificationType.Error, AppResources.EnterVaildMobileNumber, Constants.ToastTimeSpan, AppResources.ErrorText);
                                }
                            }
                            else
                            {
                                Utils.ShowToast(ToastNotificationType.Error, AppResources.RequiredFieldsDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
                            }
                        };

                        btnValidateOTP.Clicked += async (sender, e) =>
                        {
                            await btnValidateOTP.ScaleTo(0.95, 50, Easing.CubicOut);
                            await btnValidateOTP.ScaleTo(1, 50, Easing.CubicIn);
                            // Validation runs only after the press animation ends. The inputs are
                            // checked inside ValidateOTP, so empty fields do nothing and show no
                            // toast.
                            await ValidateOTP();
                        };

                        btnRegister.Clicked += async (sender, e) =>
                        {
                            await btnRegister.ScaleTo(0.95, 50, Easing.CubicOut);
                            await btnRegister.ScaleTo(1, 50, Easing.CubicIn);
                            await Register();
                        };

                        // The page content is shown only when all three handlers were attached
                        // without an exception.
                        ShowLayout();
                    }
                    catch (Exception ex)
                    {
                        showAlert = true;
                        Utils.LogError(ex, this.GetType().Name, "Error in Sigup OnLoaded");
                    }
                    finally
                    {
                        await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                        layoutActivityIndicator.IsVisible = false;
                        ViewModel.IsBusy = false;
                    }
                    // The error toast is shown after the finally block, so the indicator is
                    // already hidden when the message appears.
                    if (showAlert)
                    {
                        Utils.ShowToast(ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
                    }
                });

            }
            catch (Exception ex)
            {
                Utils.LogError(ex, this.GetType().Name, " Error in signup OnLoaded");
            }
        }

        /// <summary>
        /// Method for send opt for user sign up
        /// </summary>
        /// <returns></returns>
        protected async Task SendOTP()
        {
            // If the account or mobile field is empty, nothing happens and no message is shown.
            if (!string.IsNullOrEmpty(entryAccountNumber.Text) && !string.IsNullOrEmpty(entryMobileNumber.Text))
            {
                await App.ExecuteIfConnected(async () =>
                {
                    bool showAlert = false;
                    // This guard sits outside the try. A second call while busy returns without
                    // touching the indicator or IsBusy, which stay as the running call left them.
                    if (ViewModel.IsBusy)
                    {
                        return;
                    }
                    try
                    {
                        ViewModel.IsBusy = true;
                        // The registration panel is hidden at the start of every send, so a user
                        // who already passed validation must validate again for the new code.
                        RegisterStack.IsVisible = false;
                        ViewModel.IndicatorMsg = AppResources.SendingOtp;
                        layoutActivityIndicator.IsVisible = true;
                        await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);
                        // GetInt32 excludes its upper bound, so the code is a five-digit value
                        // from 10000 to 99998. It is made on the device and sent to the server
                        // with the request.
                        string OTP = System.Security.Cryptography.RandomNumberGenerator.GetInt32(10000, 99999).ToString();

                        string Accountext = entryAccountNumber.Text;
                        string category = null;
                        // The category is "PG" when the last character is P (in either case) or an
                        // uppercase G. Otherwise it stays null and is sent as a null value. An
                        // empty account string cannot reach this line because of the check above.
                        if (Accountext.Substring(Accountext.Length - 1).ToUpper() == "P" ||
                            Accountext.Substring(Accountext.Length - 1) == "G")
                        {
                            category = "PG";
                        }

                        Dictionary<string, string> dictCom = new Dictionary<string, string>();
                        dictCom.Add("PartyID", entryAccountNumber.Text);
                        dictCom.Add("Category", category);
                        var companyResultData = await App.CallGetGetCustomerCompanyAsync(App.MobileApi.BeginGetCustomerCompany,
                            App.MobileApi.EndGetCustomerCompany, dictCom);
                        Lookup companyResult = companyResultData as Lookup;
                        // The lookup counts as a match only if the first item's Display equals one
                        // fixed company value and it has a Code. Any other result clears the
                        // hidden labels and shows the invalid-customer message.
                        if (companyResult != null && companyResult.lookupItemValues != null && companyResult.lookupItemValues.Count > 0
                            && companyResult.lookupItemValues[0].Display == "CALSAREN" && companyResult.lookupItemValues[0].Code != null)
                        {
                            hdnOverCompany.Text = companyResult.lookupItemValues[0].Display;
                            hdnPartyCode.Text = companyResult.lookupItemValues[0].Code;
                            Dictionary<string, string> dictDetails = new Dictionary<string, string>();
                            // The registration-status lookup uses the code REG_STA. The party code
                            // is passed as its parameter, and the company display value is passed
                            // as the company.
                            dictDetails.Add("LookupCode", "REG_STA");
                            dictDetails.Add("param1", companyResult.lookupItemValues[0].Code);
                            dictDetails.Add("CompanyCode", companyResult.lookupItemValues[0].Display);
                            var resultoverDue = await App.CallGetCustOverDueQuickPayAsync(App.MobileApi.BeginGetCustOverDueQuickPay,
                            App.MobileApi.EndGetCustOverDueQuickPay, dictDetails);
                            Lookup resultOver = resultoverDue as Lookup;
                            if (resultOver != null && resultOver.lookupItemValues != null && resultOver.lookupItemValues.Count > 0)
                            {
                                // A first value of "N" lets the OTP be sent. Any other value, or
                                // an empty result, is reported as already registered and the OTP
                                // panel is hidden.
                                if (resultOver.lookupItemValues[0].Display == "N")
                                {
                                    Dictionary<string, string> dicOTPEntity = new Dictionary<string, string>
                                        {
                                            { "PartyId", companyResult.lookupItemValues[0].Code },
                                            { "AccountNo", entryAccountNumber.Text },
                                            { "MobileNo", "00" + (lblMobileCode.Text + entryMobileNumber.Text).Replace("+", "") },
                                            { "OTP", OTP },
                                            { "MailTemplateCode", "CALSAREN_SignUp_OTP" },
                                            { "InsertUser", "EngageWebServices" },
                                            { "InsertProcess", "OSS_PAY" },
                                            { "OTPRequestSource", "CALSAREN_MOBILE_SignUp" },
                                            { "CompanyCode",hdnOverCompany.Text}
                                        };

                                    var response = await App.CallSentOTPQuickPayAsync(App.MobileApi.BeginSendOtpQuickPay,
                                   App.MobileApi.EndSendOtpQuickPay, dicOTPEntity);
                                    BaseModel otpresult = response as BaseModel;
                                    // Only the result code "SUCCESS" shows the OTP panel and
                                    // clears any earlier code entry. A null or other result sets
                                    // showAlert, so the generic error toast appears after cleanup.
                                    if (otpresult != null && otpresult.ResultCode == "SUCCESS")
                                    {
                                        otpStack.IsVisible = true;
                                        // The party code and company are written again here. These
                                        // are the values ValidateOTP sends, so they must match
                                        // those used for this send.
                                        hdnPartyCode.Text = companyResult.lookupItemValues[0].Code;
                                        hdnOverCompany.Text = "CALSAREN";
                                        entryOTPNumber.Text = "";
                                        showAlert = false;
                                        Utils.ShowToast(ToastNotificationType.Info, AppResources.OTPSendTo + " " + lblMobileCode.Text + entryMobileNumber.Text, Constants.ToastTimeSpan, AppResources.InfoText);
                                    }
                                    else
                                    {
                                        otpStack.IsVisible = false;
                                        entryMobileNumber.Focus();
                                        showAlert = true;
                                    }
                                }
                                else
                                {
                                    otpStack.IsVisible = false;
                                    entryMobileNumber.Focus();
                                    Utils.ShowToast(ToastNotificationType.Error, AppResources.AlreadyRegisted, Constants.ToastTimeSpan, AppResources.ErrorText);
                                }
                            }
                            else
                            {
                                otpStack.IsVisible = false;
                                entryMobileNumber.Focus();
                                Utils.ShowToast(ToastNotificationType.Error, AppResources.AlreadyRegisted, Constants.ToastTimeSpan, AppResources.ErrorText);
                            }

                        }
                        else
                        {
                            // Both hidden values are emptied so that a later ValidateOTP cannot
                            // send details from an earlier, different account.
                            hdnOverCompany.Text = "";
                            hdnPartyCode.Text = "";
                            otpStack.IsVisible = false;
                            entryMobileNumber.Focus();
                            showAlert = false;
                            Utils.ShowToast(ToastNotificationType.Error, AppResources.InvalidCustId, Constants.ToastTimeSpan, AppResources.ErrorText);
                        }

                    }
                    catch (Exception ex)
                    {
                        showAlert = true;
                        // The account and mobile number entered are added to the logged message to
                        // help trace which sign-up failed.
                        Utils.LogError(ex, this.GetType().Name, "Error in Sigup SendOTP " + entryAccountNumber.Text + " " + entryMobileNumber.Text);
                    }
                    finally
                    {
                        await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                        layoutActivityIndicator.IsVisible = false;
                        ViewModel.IsBusy = false;
                    }
                    if (showAlert)
                    {
                        Utils.ShowToast(ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
                    }
                });
            }
        }
        /// <summary>
        /// Method for validating OTP for user sign up
        /// </summary>
        /// <returns></returns>
        protected async Task ValidateOTP()
        {
            // The mobile number is needed here as well as the OTP, because the validation request
            // rebuilds the full number in the same format as the send.
            if (!string.IsNullOrEmpty(entryAccountNumber.Text) &&
                !string.IsNullOrEmpty(entryOTPNumber.Text) && !string.IsNullOrEmpty(entryMobileNumber.Text))
            {
                await App.ExecuteIfConnected(async () =>
                {
                    bool showAlert = false;
                    if (ViewModel.IsBusy)
                    {
                        return;
                    }
                    try
                    {
                        bool isSuccess = false;
                        ViewModel.IsBusy = true;
                        ViewModel.IndicatorMsg = AppResources.ValidatingOTP;
                        layoutActivityIndicator.IsVisible = true;
                        await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);
                        // PartyId and CompanyCode come from the hidden labels that SendOTP filled.
                        // If no successful send has happened, they may be empty or left from an
                        // earlier lookup.
                        Dictionary<string, string> dicOTPEntity = new Dictionary<string, string>
                        {
                            { "PartyId", hdnPartyCode.Text },
                            { "MobileNo", "00" + (lblMobileCode.Text + entryMobileNumber.Text).Replace("+", "") },
                            { "OTP", entryOTPNumber.Text },
                            { "CompanyCode",hdnOverCompany.Text}
                        };
                        var otpresultRes = await App.CallValidateOTPQuickPayAsync(App.MobileApi.BeginValidateOTP, App.MobileApi.EndValidateOTP, dicOTPEntity);
                        BaseModel otpresult = otpresultRes as BaseModel;
                        // A null response is treated the same as a failed check. Both show the
                        // invalid-OTP toast and keep the registration panel hidden, with no
                        // generic error.
                        if (otpresult != null && otpresult.ResultCode == "SUCCESS")
                        {
                            isSuccess = true;
                        }
                        else
                        {
                            isSuccess = false;
                        }

                        if (isSuccess)
                        {
                            showAlert = false;
                            // On success the registration panel is shown and focus moves to the
                            // password entry, ready for the register button.
                            RegisterStack.IsVisible = true;
                            entryPassword.Focus();
                        }
                        else
                        {
                            entryOTPNumber.Focus();
                            RegisterStack.IsVisible = false;
                            Utils.ShowToast(ToastNotificationType.Error, AppResources.InvalidOtp, Constants.ToastTimeSpan, AppResources.ErrorText);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only an exception sets showAlert. An invalid code has already shown its
                        // own message above.
                        showAlert = true;
                        Utils.LogError(ex, this.GetType().Name, "Error in Sigup ValidateOTP " + entryAccountNumber.Text + " " + entryMobileNumber.Text);
                    }
                    finally
                    {
                        // Cleanup runs even after an exception, so the busy flag is always
                        // released and later sends or validations are not blocked.
                        await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                        layoutActivityIndicator.IsVisible = false;
                        ViewModel.IsBusy = false;
                    }
                    if (showAlert)
                    {
                        Utils.ShowToast(ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
                    }
                });
            }
        }
    }
}
