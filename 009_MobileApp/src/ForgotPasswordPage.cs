/*
 * Runs the forgot-password flow for an account number: it looks up the customer's company, then
 * its registration status, and uses the result to decide whether to offer an SMS one-time code, a
 * reminder email or both. The lookup stores party code, company, mobile number and email in hidden
 * labels (hdnPartyCode, hdnOverCompany, hdnMobileNo, hdnEmail), and SendOTP and ValidateOTP later
 * read them, so the lookup is expected to run first. Validating a code chains three service calls
 * (validate, update status, get reset URL) and then opens ChangePasswordPage. Every network step
 * is guarded by ViewModel.IsBusy and shows layoutActivityIndicator while it runs.
 */
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Models.Mobile;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Plugin.Toasts;
using Syncfusion.SfChart.XForms;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MobileApp
{
    public partial class ForgotPasswordPage : ForgotPasswordPageXaml
    {
        /// <summary>
        /// Builds the page; Initialize does the XAML setup and the platform-specific padding.
        /// </summary>
        public ForgotPasswordPage()
        {
            try
            {
                Initialize();
            }
            catch (System.Exception XMLEx)
            {
                // Any exception from Initialize is logged here and swallowed, so construction does
                // not throw, though the page may be left partly initialized.
                Utils.LogInfo("LoginPage Initialize " + System.DateTime.Now.ToString(), "GetLoginPage", "LoginPage Initialize" + XMLEx.Message + " " + XMLEx.StackTrace);
            }
        }

        /// <summary>
        /// Called from the constructor; InitializeComponent must run first because the lines after
        /// it use accountNumberIconView, which is created from XAML.
        /// </summary>
        protected override void Initialize()
        {
            // init UI

            InitializeComponent();

            Title = MobileApp.Resx.AppResources.ForgotPassword;

            // setup

            if (Device.RuntimePlatform == "Android")
            {
                // On Android the icon is pulled up 15 units by a negative top padding; iOS uses no
                // padding.
                accountNumberIconView.Padding = new Thickness(0, -15, 0, 0);
            }
            else if (Device.RuntimePlatform == "iOS")
            {
                accountNumberIconView.Padding = new Thickness(0, 0, 0, 0);
            }
        }
        protected override void OnAppearing()
        {
            // init flow direction

            base.OnAppearing();

            // Only right-to-left layouts are rebuilt here; in left-to-right mode the grid keeps
            // its XAML column setup.
            if (ViewModel.LayoutDirection == "RTL")
            {
                // The columns are cleared before new ones are added; otherwise the new columns
                // would be appended after the existing ones and the column indices below would not
                // match.
                forgotPassGrid.ColumnDefinitions.Clear();
                // Column 0 takes the remaining width for the entry, and column 1 is a fixed
                // 35-unit strip for the status icon, which places the icon on the right.
                forgotPassGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                forgotPassGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });


                Grid.SetColumn(entryAccountNumber, 0);
                Grid.SetColumn(accountNumberSuccessErrorIcon, 1);
                // The icon is end-aligned within its 35-unit column and vertically centred against
                // the entry.
                accountNumberSuccessErrorIcon.HorizontalTextAlignment = TextAlignment.End;
                accountNumberSuccessErrorIcon.VerticalTextAlignment = TextAlignment.Center;


                // The validation message moves to column 0 under the entry and is end-aligned to
                // suit the right-to-left reading direction.
                Grid.SetColumn(lblAccountNumberMsg, 0);
                lblAccountNumberMsg.HorizontalOptions = LayoutOptions.End;
            }
        }

        /// <summary>
        /// Attaches all button and entry handlers and then calls InitializeShowLayout.
        /// </summary>
        protected override async void OnLoaded()
        {
            base.OnLoaded();

            // register ui evt

            entryAccountNumber.Completed += (sender, e) =>
            {
                // Pressing the keyboard's Done key on the account field runs the same lookup as
                // the submit button, but only while btnSubmit is enabled.
                if (btnSubmit.IsEnabled)
                {
                    GetGetCustomerCompany();
                }
            };

            btnSubmit.Clicked += async (sender, e) =>
            {
                // Gives a short press animation before the lookup: the button scales to 95% over
                // 50 ms and back to full size over another 50 ms, so about 100 ms pass before the
                // lookup starts.
                await btnSubmit.ScaleTo(0.95, 50, Easing.CubicOut);
                await btnSubmit.ScaleTo(1.0, 50, Easing.CubicIn);

                GetGetCustomerCompany();
            };
            btnSendOtp.Clicked += async (sender, e) =>
            {
                // The send-code action runs only while btnSubmit is enabled, not depending on
                // btnSendOtp's own enabled state; the email button below uses the same check.
                if (btnSubmit.IsEnabled)
                {
                    SendOTP();
                }
            };
            btnSentEmail.Clicked += async (sender, e) =>
            {
                if (btnSubmit.IsEnabled)
                {
                    SendPasswordReminderEmail();
                }
            };
            btnValidateOtp.Clicked += (sender, e) =>
            {
                // Code validation is gated on its own button's enabled state.
                if (btnValidateOtp.IsEnabled)
                {
                    ValidateOTP();
                }
            };

            InitializeShowLayout();
        }

        //GetCustomerCompany Function
        protected async void GetGetCustomerCompany()
        {
            // Resolves the typed account number to a company and registration record, fills the
            // hidden fields and picks which recovery options to show. Each failure path shows an
            // error and calls ResetHidden, so no stale values from an earlier lookup remain for
            // SendOTP or ValidateOTP.
            try
            {
                // The non-empty check also keeps the Substring(Length - 1) calls below valid,
                // because the text then has at least one character.
                if (!string.IsNullOrEmpty(entryAccountNumber.Text))
                {

                    await App.ExecuteIfConnected(async () =>
                    {
                        // A second tap while a request is running returns here without doing
                        // anything, so overlapping lookups cannot both write the hidden fields.
                        if (ViewModel.IsBusy) return;
                        bool showAlert = false;
                        try
                        {
                            if (!ViewModel.IsBusy)
                            {
                                ViewModel.IsBusy = true;
                                layoutActivityIndicator.IsVisible = true;
                                ViewModel.IndicatorMsg = MobileApp.Resx.AppResources.ValidatingCredentialsIndicator;
                                // The indicator is made visible first and then animated to full
                                // scale, so it shows before the network call starts.
                                await layoutActivityIndicator.ScaleTo(1.0, Constants.AnimationSpeed, Easing.CubicIn);

                                //Get Category Based on Account Number Suffix
                                string Category = null;

                                // Only the last character is checked: "P" or "p" matches through
                                // ToUpper, but "G" matches only in upper case. For example,
                                // "12345P" and "12345G" give Category "PG", while "12345" or
                                // "12345g" leave it null and null is sent as the Category value.
                                if ((entryAccountNumber.Text.Substring(entryAccountNumber.Text.Length - 1)).ToUpper() == "P" || (entryAccountNumber.Text.Substring(entryAccountNumber.Text.Length - 1)) == "G")
                                {
                                    Category = "PG";
                                }

                                //GetCustomerCompanyAsync Web Method Parameter
                                Dictionary<string, string> serviceParameters = new Dictionary<string, string>
                                {
                                    { "PartyID", entryAccountNumber.Text },
                                     { "Category", Category }
                                };

                                // GetCustomerCompanyAsync Web Method 
                                var result = await App.CallGetGetCustomerCompanyAsync<Message>(App.MobileApi.BeginGetCustomerCompany, App.MobileApi.EndGetCustomerCompany, serviceParameters);
                                // The reply is cast with as, so a response of another Message type
                                // becomes null and is handled as an invalid account in the else
                                // branch below.
                                var companyResult = result as Lookup;

                                //If Response Not Null And lookupItemValues Not Null
                                if (companyResult != null && companyResult.lookupItemValues != null && companyResult.lookupItemValues.Count() > 0)
                                {
                                    // Add Parameter for GetRegistrationStatus
                                    if (companyResult.lookupItemValues[0].Display == "CALSAREN")
                                    {
                                        // Only the first lookup item is used, and only when its
                                        // Display equals "CALSAREN"; its Code and Display become
                                        // the PartyId and CompanyCode for the registration status
                                        // call.
                                        Dictionary<string, string> RegParameters = new Dictionary<string, string>
                                      {
                                        { "PartyId", companyResult.lookupItemValues[0].Code },
                                        { "CompanyCode", companyResult.lookupItemValues[0].Display }
                                      };

                                        //GetRegistrationStatus Web Method
                                        RegistrationStatus regStatus = await App.CallGetRegistrationStatusAsync<Message>(App.MobileApi.BeginGetRegistrationStatus, App.MobileApi.EndGetRegistrationStatus, RegParameters) as RegistrationStatus;

                                        //If GetRegistrationStatus Not Null
                                        if (regStatus != null)
                                        {
                                            //If OssSignUpMobileNo and EmailAddress is Null
                                            if (string.IsNullOrEmpty(regStatus.OssSignUpMobileNo) && string.IsNullOrEmpty(regStatus.EmailAddress))
                                            {
                                                // A record that has neither a mobile number nor an
                                                // email gives no way to recover the password, so the
                                                // hidden fields are cleared and an error is shown.
                                                ResetHidden();
                                                ShowInValidCustumer(ToastNotificationType.Error, MobileApp.Resx.AppResources.errorEmailMobile, MobileApp.Resx.AppResources.ErrorText);
                                            }
                                            //Otherwise If OssSignUpMobileNo and EmailAddress is Not Null
                                            else if (!string.IsNullOrEmpty(regStatus.OssSignUpMobileNo) && !string.IsNullOrEmpty(regStatus.EmailAddress))
                                            {
                                                // These hidden values are the state that SendOTP and
                                                // ValidateOTP read later: party code and company for
                                                // the service calls, and the mobile number as the
                                                // OTP destination.
                                                hdnPartyCode.Text = companyResult.lookupItemValues[0].Code;
                                                hdnOverCompany.Text = companyResult.lookupItemValues[0].Display;
                                                hdnMobileNo.Text = regStatus.OssSignUpMobileNo;
                                                hdnEmail.Text = regStatus.EmailAddress;

                                                // Each caption is built by inserting the value
                                                // returned from GetEncrptMobileNo or GetEncrptEmail
                                                // into a localized template, not the raw number or
                                                // address.
                                                btnSendOtp.Text = string.Format(MobileApp.Resx.AppResources.SendOTPtoMob, GetEncrptMobileNo(regStatus.OssSignUpMobileNo));
                                                btnSentEmail.Text = string.Format(MobileApp.Resx.AppResources.SendEmailForgotPass, GetEncrptEmail(regStatus.EmailAddress));

                                                VaildMobMailShowLayout();
                                            }
                                            //Otherwise If  Mobile Is Not Null And Email is Null
                                            else if (!string.IsNullOrEmpty(regStatus.OssSignUpMobileNo) && string.IsNullOrEmpty(regStatus.EmailAddress))
                                            {
                                                hdnPartyCode.Text = companyResult.lookupItemValues[0].Code;
                                                hdnOverCompany.Text = companyResult.lookupItemValues[0].Display;
                                                hdnMobileNo.Text = regStatus.OssSignUpMobileNo;
                                                // The missing channel is stored as null and its
                                                // button text as empty, so no stale email from an
                                                // earlier lookup stays in the hidden field.
                                                hdnEmail.Text = null;

                                                btnSendOtp.Text = string.Format(MobileApp.Resx.AppResources.SendOTPtoMob, GetEncrptMobileNo(regStatus.OssSignUpMobileNo));
                                                btnSentEmail.Text = "";

                                                VaildMobShowLayout();
                                            }
                                            //Otherwise If  Mobile Is Null And Mail is Not Null 
                                            else if (string.IsNullOrEmpty(regStatus.OssSignUpMobileNo) && !string.IsNullOrEmpty(regStatus.EmailAddress))
                                            {
                                                hdnPartyCode.Text = companyResult.lookupItemValues[0].Code;
                                                hdnOverCompany.Text = companyResult.lookupItemValues[0].Display;
                                                hdnMobileNo.Text = null;
                                                // Here the mobile field is set to null, so a later
                                                // SendOTP would send a null MobileNo.
                                                hdnEmail.Text = regStatus.EmailAddress;

                                                btnSendOtp.Text = "";
                                                btnSentEmail.Text = string.Format(MobileApp.Resx.AppResources.SendEmailForgotPass, GetEncrptEmail(regStatus.EmailAddress));

                                                VaildMailShowLayout();
                                            }
                                        }//If GetRegistrationStatus Is Null
                                        else
                                        {
                                            // A null status, whether the call returned nothing or
                                            // a reply of another type, is reported as not signed
                                            // up, and the layout returns to its starting state.
                                            ShowInValidCustumer(ToastNotificationType.Error, MobileApp.Resx.AppResources.errorNotSignUp, MobileApp.Resx.AppResources.ErrorText);
                                            ResetHidden();
                                            InitializeShowLayout();
                                        }

                                    }//If CompanyCode Not CALSAREN
                                    else
                                    {
                                        // A company other than "CALSAREN" is rejected as an
                                        // invalid account, even when the lookup found a match.
                                        ShowInValidCustumer(ToastNotificationType.Error, MobileApp.Resx.AppResources.errInValidAccount, MobileApp.Resx.AppResources.ErrorText);
                                        ResetHidden();
                                        InitializeShowLayout();
                                    }
                                }
                                else
                                {
                                    // No reply, an unexpected reply type or an empty item list are
                                    // all reported as invalid account.
                                    ShowInValidCustumer(ToastNotificationType.Error, MobileApp.Resx.AppResources.errInValidAccount, MobileApp.Resx.AppResources.ErrorText);
                                    ResetHidden();
                                    InitializeShowLayout();
                                }

                            }
                            else
                            {
                                // do nothing
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // The exception is only logged here; the toast waits until the finally
                            // block has hidden the indicator.
                            showAlert = true;
                            Utils.LogError(ex, GetType().Name, " Error in SendPasswordReminder");
                        }
                        finally
                        {
                            // The finally block always hides the indicator and clears IsBusy, even
                            // when an exception was thrown, so the page does not stay locked.
                            await layoutActivityIndicator.ScaleTo(0.0, Constants.AnimationSpeed, Easing.CubicOut);
                            ViewModel.IsBusy = false;
                            layoutActivityIndicator.IsVisible = false;
                        }

                        // end
                        if (showAlert)
                        {
                            // One generic error toast covers any exception thrown inside the
                            // lookup.
                            Utils.ShowToast(ToastNotificationType.Error, MobileApp.Resx.AppResources.ExceptionDesc, Constants.ToastTimeSpan, MobileApp.Resx.AppResources.ErrorText);
                        }
                    });
                }
                else
                {
                    // An empty account field gives a required-fields toast and no network call.
                    Utils.ShowToast(ToastNotificationType.Error, MobileApp.Resx.AppResources.RequiredFieldsDesc, Constants.ToastTimeSpan, MobileApp.Resx.AppResources.ErrorText);
                }
            }
            catch (System.Exception ex)
            {
                // Catches failures outside the connected callback and resets the busy state so
                // later taps still work.
                Utils.LogError(ex, GetType().Name, " Error in SendPasswordReminder ");
                await layoutActivityIndicator.ScaleTo(0.0, Constants.AnimationSpeed, Easing.CubicOut);
                ViewModel.IsBusy = false;
            }
        }

        //Send OTP To Mobile Fucntion
        protected async void SendOTP()
        {
            // Sends a one-time code to the mobile number that the company lookup stored in
            // hdnMobileNo. It uses hdnPartyCode, hdnOverCompany and hdnMobileNo, so it depends on
            // GetGetCustomerCompany having filled them.
            await App.ExecuteIfConnected(async () =>
            {
                if (ViewModel.IsBusy) return;
                bool showAlert = false;

                try
                {
                    if (!ViewModel.IsBusy)
                    {
                        ViewModel.IsBusy = true;
                        ViewModel.IndicatorMsg = MobileApp.Resx.AppResources.SendingOtp;
                        layoutActivityIndicator.IsVisible = true;
                        await layoutActivityIndicator.ScaleTo(1.0, Constants.AnimationSpeed, Easing.CubicIn);
                        // GetInt32 excludes its upper bound, so the code is a five-digit number
                        // from 10000 to 99998 inclusive.
                        string OTP = System.Security.Cryptography.RandomNumberGenerator.GetInt32(10000, 99999).ToString();

                        //Remove Last Character from Account Number Regard to Category
                        string accountnumber = entryAccountNumber.Text;
                        // The trailing category letter is removed before the account number is
                        // sent. For example, "12345P" or "12345p" becomes "12345", "12345G"
                        // becomes "12345", and "12345g" is sent unchanged. This uses the same
                        // suffix rule as the lookup.
                        if ((accountnumber.Substring(accountnumber.Length - 1)).ToUpper() == "P" || (accountnumber.Substring(accountnumber.Length - 1)) == "G")
                        {
                            // Remove(Length - 1) drops exactly one character, the suffix that was
                            // just matched.
                            accountnumber = accountnumber.Remove(accountnumber.Length - 1);
                        }
                        //Parameter for SendOTPQuickPayAsync Web Method
                        Dictionary<string, string> serviceParameters = new Dictionary<string, string>
                           {

                             { "PartyId", hdnPartyCode.Text },
                             { "AccountNo", accountnumber },
                             { "MobileNo", hdnMobileNo.Text },
                             { "OTP", OTP},
                             { "MailTemplateCode", "CALSAREN_Forgot_Pass_OTP" },
                             { "InsertUser", "EngageWebServices" },
                             { "InsertProcess", "OSS_PAY" },
                             { "OTPRequestSource", hdnOverCompany.Text + "_MOBILE_FORPASS" },
                              { "CompanyCode", hdnOverCompany.Text }
                           };


                        //SendOTPQuickPayAsync Web Method
                        var result = await App.CallSentOTPQuickPayAsync<Message>(App.MobileApi.BeginSendOtpQuickPay, App.MobileApi.EndSendOtpQuickPay, serviceParameters) as BaseModel;
                        // The reply must be a BaseModel whose ResultCode equals "SUCCESS" exactly;
                        // ValidateOTP compares case-insensitively instead.
                        if (result != null && result.ResultCode == "SUCCESS")
                        {
                            SmsSuccessLayout();
                            showAlert = false;
                            // The success toast is built from GetEncrptMobileNo's output for the
                            // stored mobile number.
                            Utils.ShowToast(ToastNotificationType.Success, MobileApp.Resx.AppResources.OTPSendTo + " " + GetEncrptMobileNo(hdnMobileNo.Text), Constants.ToastTimeSpan, MobileApp.Resx.AppResources.InfoText);
                        }
                        else
                        {
                            // Both a non-success code and a missing or mistyped reply lead to the
                            // failure layout and the generic error toast.
                            SmsFailLayout();
                            showAlert = true;
                        }
                    }
                    else
                    {
                        // do nothing
                    }
                }
                catch (System.Exception ex)
                {
                    showAlert = true;
                    // The log entry includes the typed account number and the stored mobile
                    // number, which helps trace which request failed.
                    Utils.LogError(ex, GetType().Name, "Error in Quick Pay SendOTP " + entryAccountNumber.Text + " " + hdnMobileNo.Text);

                }
                finally
                {
                    // The indicator and busy flag are reset in every case, so the user can tap
                    // again after a failure.
                    await layoutActivityIndicator.ScaleTo(0.0, Constants.AnimationSpeed, Easing.CubicOut);
                    ViewModel.IsBusy = false;
                    layoutActivityIndicator.IsVisible = false;
                }

                // end
                if (showAlert)
                {
                    // The toast appears after the indicator has been hidden, for either a failed
                    // send or an exception.
                    Utils.ShowToast(ToastNotificationType.Error, MobileApp.Resx.AppResources.ExceptionDesc, Constants.ToastTimeSpan, MobileApp.Resx.AppResources.ErrorText);
                }
            });

        }

        //ValidateOTP Function
        private async void ValidateOTP()
        {
            // Checks the typed code and then runs validate, update status and get reset URL in
            // that order; only when all three succeed does it open ChangePasswordPage. The flag is
            // declared outside the callback because it is read after the awaited
            // ExecuteIfConnected returns.
            bool showAlert;

            // The entered code is parsed into convertAccountNumber; text that is not a whole
            // number leaves it at 0, which fails the check below.
            int convertAccountNumber = 0; int.TryParse(entryOTP.Text, out convertAccountNumber);

            // The code must parse to a positive number and the account field must be non-empty;
            // "00000" parses to 0 and is rejected, as is an empty code.
            if (!string.IsNullOrEmpty(entryAccountNumber.Text) && convertAccountNumber > 0)
            {
                showAlert = false;

                await App.ExecuteIfConnected(async () =>
                {
                    // A busy return leaves showAlert false, so a second tap while a request runs
                    // shows no toast.
                    if (ViewModel.IsBusy) return;
                    try
                    {
                        if (!ViewModel.IsBusy)
                        {
                            ViewModel.IsBusy = true;
                            ViewModel.IndicatorMsg = MobileApp.Resx.AppResources.ValidatingOTP;
                            layoutActivityIndicator.IsVisible = true;
                            await layoutActivityIndicator.ScaleTo(1.0, Constants.AnimationSpeed, Easing.CubicIn);

                            // auth with backend

                            if (string.IsNullOrEmpty(hdnPartyCode.Text))
                            {
                                //Get Category Based on Account Number Suffix
                                string Category = null;

                                // If no lookup has run yet, the company is found again using the
                                // same suffix rule as GetGetCustomerCompany. Only party code and
                                // company are filled here, not hdnMobileNo.
                                if ((entryAccountNumber.Text.Substring(entryAccountNumber.Text.Length - 1)).ToUpper() == "P" || (entryAccountNumber.Text.Substring(entryAccountNumber.Text.Length - 1)) == "G")
                                {
                                    Category = "PG";
                                }

                                //GetCustomerCompanyAsync Web Method Parameter
                                Dictionary<string, string> serviceParameters = new Dictionary<string, string>
                                       {
                                          { "PartyID", entryAccountNumber.Text },
                                          { "Category", Category }
                                       };

                                // GetCustomerCompanyAsync Web Method 
                                var result = await App.CallGetGetCustomerCompanyAsync<Message>(App.MobileApi.BeginGetCustomerCompany, App.MobileApi.EndGetCustomerCompany, serviceParameters);
                                var companyResult = result as Lookup;

                                if (companyResult != null && companyResult.lookupItemValues != null && companyResult.lookupItemValues.Count() > 0)
                                {
                                    if (companyResult.lookupItemValues[0].Display == "CALSAREN")
                                    {
                                        // Only party code and company are stored for the calls
                                        // below; the mobile and email fields keep whatever they
                                        // held before.
                                        hdnPartyCode.Text = companyResult.lookupItemValues[0].Code;
                                        hdnOverCompany.Text = companyResult.lookupItemValues[0].Display;

                                    }
                                    else
                                    {
                                        ShowInValidCustumer(ToastNotificationType.Error, MobileApp.Resx.AppResources.errInValidAccount, MobileApp.Resx.AppResources.ErrorText);
                                        ResetHidden();
                                        // Returning from the callback still runs the finally
                                        // block, and showAlert stays false, so only the
                                        // invalid-account message shows, not the invalid-code
                                        // toast.
                                        return;
                                    }
                                }
                                else
                                {
                                    ShowInValidCustumer(ToastNotificationType.Error, MobileApp.Resx.AppResources.errInValidAccount, MobileApp.Resx.AppResources.ErrorText);
                                    ResetHidden();
                                    return;
                                }
                            }


                            // Validate OTPQuickPayAsync  Parameter
                            Dictionary<string, string> serviceParameters1 = new Dictionary<string, string>
                             {
                              { "PartyId", hdnPartyCode.Text },
                              { "MobileNo", hdnMobileNo.Text },
                              { "OTP", entryOTP.Text },
                              { "CompanyCode", hdnOverCompany.Text }
                            };
                            //ValidateOTPQuickPayAsync Web Method
                            var result1 = await App.CallValidateOTPQuickPayAsync<Message>(App.MobileApi.BeginValidateOTP, App.MobileApi.EndValidateOTP, serviceParameters1) as BaseModel;
                            // The first step passes the typed code to the validate endpoint;
                            // ResultCode is upper-cased first, so "success" is also accepted.
                            if (result1 != null && result1.ResultCode != null && result1.ResultCode.ToUpper() == "SUCCESS")
                            {
                                //UpdateWebOptStatus Web Method Parameter
                                Dictionary<string, string> serviceParameters2 = new Dictionary<string, string>
                                 {
                                  { "MobileNo", hdnMobileNo.Text },
                                  { "OTP", entryOTP.Text },
                                  { "CompanyCode", hdnOverCompany.Text }
                                 };
                                //UpdateWebOptStatus Web Method
                                var result2 = await App.CallValidateOTPQuickPayAsync<Message>(App.MobileApi.BeginUpdateWebOptStatus, App.MobileApi.EndUpdateWebOptStatus, serviceParameters2) as BaseModel;
                                // The second step goes through the same wrapper but uses the
                                // UpdateWebOptStatus endpoint pair, and it runs only after
                                // validation succeeded.
                                if (result2 != null && result2.ResultCode != null && result2.ResultCode.ToUpper() == "SUCCESS")
                                {
                                    // The third request is keyed by the typed login, party code
                                    // and company, with Source set to "MOBILE".
                                    Dictionary<string, string> serviceParameters3 = new Dictionary<string, string>
                                 {
                                  { "OSSLogin", entryAccountNumber.Text },
                                  { "AccountEmail", "" },
                                  { "PartyId", hdnPartyCode.Text },
                                  { "CompanyCode", hdnOverCompany.Text },
                                  { "Source", "MOBILE" },
                                 };
                                    // The reset-URL step also goes through
                                    // CallValidateOTPQuickPayAsync; the Begin/End pair decides
                                    // which endpoint is called.
                                    var result3 = await App.CallValidateOTPQuickPayAsync<Message>(App.MobileApi.BeginGetPasswordResetUrl, App.MobileApi.EndGetPasswordResetUrl, serviceParameters3) as BaseModel;
                                    if (result3 != null && !string.IsNullOrEmpty(result3.ResultCode) && result3.ResultCode.ToUpper() == "SUCCESS" && !string.IsNullOrEmpty(result3.ResultMessage))
                                    {
                                        // The ResultMessage from the third call is passed to
                                        // ChangePasswordPage together with the typed account
                                        // number and the stored party code.
                                        await Navigation.PushAsync(new ChangePasswordPage(result3.ResultMessage, entryAccountNumber.Text, hdnPartyCode.Text, true));

                                    }
                                    else
                                    {
                                        // A non-success code or an empty ResultMessage from the
                                        // reset-URL call shows the unable-to-validate toast
                                        // instead of navigating.
                                        Utils.ShowToast(ToastNotificationType.Error, MobileApp.Resx.AppResources.UnableToVaildate, Constants.ToastTimeSpan, MobileApp.Resx.AppResources.ErrorText);
                                    }

                                }
                            }
                            else
                            {
                                // Only a failed validation step sets the flag; a failed status
                                // update shows no toast.
                                showAlert = true;
                            }
                        }
                        else
                        {
                            // do nothing
                        }
                    }
                    catch (System.Exception ex)
                    {
                        showAlert = true;
                        // The log entry includes the stored mobile number and the typed account
                        // number.
                        Utils.LogError(ex, GetType().Name, "Error in Quick Pay PaymentProcess  : " + hdnMobileNo.Text + " " + entryAccountNumber.Text);
                    }
                    finally
                    {
                        // The indicator and busy flag are reset in every case, including the early
                        // returns after a failed lookup.
                        await layoutActivityIndicator.ScaleTo(0.0, Constants.AnimationSpeed, Easing.CubicOut);
                        ViewModel.IsBusy = false;
                        layoutActivityIndicator.IsVisible = false;
                    }

                    // end
                });

                // This runs after the awaited callback, so it sees any value that the callback set
                // for showAlert.
                if (showAlert)
                {
                    Utils.ShowToast(ToastNotificationType.Error, MobileApp.Resx.AppResources.InvalidOtp, Constants.ToastTimeSpan, MobileApp.Resx.AppResources.ErrorText);
                }
            }
            else
            {
                // An empty account field or a code that does not parse to a positive number gets
                // the same invalid-code toast, with no network call.
                Utils.ShowToast(ToastNotificationType.Error, MobileApp.Resx.AppResources.InvalidOtp, Constants.ToastTimeSpan, MobileApp.Resx.AppResources.ErrorText);
            }
        }
    }
}
