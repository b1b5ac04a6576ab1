/*
 * Sends a password reminder request for an entered account number and switches the page between
 * layout states by scaling its panels to 1 (shown) or 0 (hidden). SendPasswordReminderEmail needs
 * both the hidden email field and the account number entry to be non-empty, then runs inside
 * App.ExecuteIfConnected. The view model's IsBusy flag is shared state that keeps sends from
 * overlapping while the activity indicator is up. On a non-error result it shows a success toast,
 * clears the hidden fields and puts the layout back to its starting state. Helpers also mask a
 * mobile number or email address for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApp.Resx;
using Plugin.Toasts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : ForgotPasswordPageXaml
    {
        private async void SendPasswordReminderEmail()
        {
            // Both the hidden email and the account number must be filled in; otherwise the else
            // branch treats the customer as invalid.
            if ((!string.IsNullOrEmpty(hdnEmail.Text)) && (!string.IsNullOrEmpty(entryAccountNumber.Text)))
            {
                // Do nothing if no connectivity
                await App.ExecuteIfConnected(async () =>
                {
                    // Returning here skips the finally block, so a second tap leaves the running
                    // call's indicator and IsBusy flag alone.
                    if (ViewModel.IsBusy) return;
                    // The error toast is shown only after the finally block has hidden the
                    // indicator, so this flag carries the exception case past it.
                    bool showAlert = false;
                    try
                    {
                        if (!ViewModel.IsBusy) // Prevent more than one send at a time
                        {
                            // IsBusy is set before the first await, so a tap that arrives during
                            // the indicator animation takes the early return.
                            ViewModel.IsBusy = true;
                            ViewModel.IndicatorMsg = AppResources.ValidatingCredentialsIndicator;
                            layoutActivityIndicator.IsVisible = true;
                            await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);
                            // Only the account number is sent, under the key "OSSLogin"; the
                            // hidden email value is not part of the request.
                            var parms = new System.Collections.Generic.Dictionary<string, string> {{"OSSLogin", entryAccountNumber.Text} };
                            // The `as` cast yields null when the API result is not a BaseModel.
                            var receiptRes =
                                await App.CallMobileApiUnauthenticatedAsync(App.MobileApi.BeginSendPasswordReminder, App.MobileApi.EndSendPasswordReminder, parms) as ValtaTra.Engage.Models.BaseModel;
                            // ToUpper makes the "ERROR" check case-insensitive, so "error" or
                            // "Error" fail while any other non-null code, such as "OK", succeeds.
                            if ((receiptRes != null) && (receiptRes.ResultCode != null) && (receiptRes.ResultCode.ToUpper() != "ERROR"))
                            {
                                // A success toast stays up twice the standard toast time.
                                Utils.ShowToast(ToastNotificationType.Success, receiptRes.ResultMessage,
                                    Constants.ToastTimeSpan * 2, AppResources.SuccessText);
                                ResetHidden();
                                AfterSendEmail();
                            }
                            else
                            {
                                // Any result whose code is missing or "ERROR" shows the server's
                                // own message as an error toast.
                                Utils.ShowToast(ToastNotificationType.Error, receiptRes.ResultMessage,
                                    Constants.ToastTimeSpan, AppResources.ErrorText);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        showAlert = true; // Can't show an alert while indicator is running so just set switch
                        // The logged context appends the hidden email and the account number after
                        // the error text.
                        Utils.LogError(ex, GetType().Name, " Error in SendPasswordReminderEmail" + hdnEmail.Text + " " + entryAccountNumber.Text);
                    }
                    finally
                    {
                        // Runs after success, an error result or an exception; the shrink
                        // animation is awaited before the indicator is hidden and the busy flag
                        // cleared.
                        await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                        ViewModel.IsBusy = false;
                        layoutActivityIndicator.IsVisible = false;
                    }
                    if (showAlert)
                    {
                        Utils.ShowToast(ToastNotificationType.Error, AppResources.ExceptionDesc,
                        Constants.ToastTimeSpan, AppResources.ErrorText);
                    }
                });
            }
            else
            {
                // The account number entry gets focus so the user can correct it.
                ShowInValidCustumer(ToastNotificationType.Error, AppResources.errInValidAccount, AppResources.ErrorText);
            }
        }

        /// <summary>
        /// Returns to the starting layout, the same one as InitializeShowLayout: logo and form
        /// shown; SMS, email and OTP panels hidden. As async void it is not awaited by its caller,
        /// and each panel animates only after the previous one finishes.
        /// </summary>
        async void AfterSendEmail()
        {
            await logoStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await forgotPassFormStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await sendSmsStack.ScaleTo(0, Constants.AnimationSpeed, Easing.SinOut).ConfigureAwait(true);
            await sendEmailStack.ScaleTo(0, Constants.AnimationSpeed, Easing.SinOut).ConfigureAwait(true);
            await OTPValidateStack.ScaleTo(0, Constants.AnimationSpeed, Easing.SinOut).ConfigureAwait(true);
        }

        async void InitializeShowLayout()
        {
            await logoStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await forgotPassFormStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await sendSmsStack.ScaleTo(0, Constants.AnimationSpeed, Easing.SinOut).ConfigureAwait(true);
            await sendEmailStack.ScaleTo(0, Constants.AnimationSpeed, Easing.SinOut).ConfigureAwait(true);
            await OTPValidateStack.ScaleTo(0, Constants.AnimationSpeed, Easing.SinOut).ConfigureAwait(true);
        }

        /// <summary>
        /// Shows both the SMS and email options with the "or" label between them; OTP stays hidden.
        /// </summary>
        async void VaildMobMailShowLayout()
        {
            await lblOr.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await logoStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await forgotPassFormStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await sendSmsStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await sendEmailStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await OTPValidateStack.ScaleTo(0, Constants.AnimationSpeed, Easing.SinOut).ConfigureAwait(true);
        }
        /// <summary>
        /// Email option only: the "or" label and the SMS panel are hidden.
        /// </summary>
        async void VaildMailShowLayout()
        {
            await lblOr.ScaleTo(0, Constants.AnimationSpeed, Easing.SinOut).ConfigureAwait(true);
            await logoStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await forgotPassFormStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await sendSmsStack.ScaleTo(0, Constants.AnimationSpeed, Easing.SinOut).ConfigureAwait(true);
            await sendEmailStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await OTPValidateStack.ScaleTo(0, Constants.AnimationSpeed, Easing.SinOut).ConfigureAwait(true);
        }
        /// <summary>
        /// SMS option only: the "or" label and the email panel are hidden.
        /// </summary>
        async void VaildMobShowLayout()
        {
            await lblOr.ScaleTo(0, Constants.AnimationSpeed, Easing.SinOut).ConfigureAwait(true);
            await logoStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await forgotPassFormStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await sendSmsStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await sendEmailStack.ScaleTo(0, Constants.AnimationSpeed, Easing.SinOut).ConfigureAwait(true);
            await OTPValidateStack.ScaleTo(0, Constants.AnimationSpeed, Easing.SinOut).ConfigureAwait(true);
        }

        /// <summary>
        /// OTP entry is shown while the SMS and email panels are hidden; the "or" label is not
        /// changed here.
        /// </summary>
        async void ShowLayout()
        {
            await logoStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await forgotPassFormStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await sendSmsStack.ScaleTo(0, Constants.AnimationSpeed, Easing.SinOut).ConfigureAwait(true);
            await sendEmailStack.ScaleTo(0, Constants.AnimationSpeed, Easing.SinOut).ConfigureAwait(true);
            await OTPValidateStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
        }

        /// <summary>
        /// Keeps the SMS panel and also shows the OTP entry.
        /// </summary>
        async void SmsSuccessLayout()
        {
            await logoStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await forgotPassFormStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await sendSmsStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await sendEmailStack.ScaleTo(0, Constants.AnimationSpeed, Easing.SinOut).ConfigureAwait(true);
            await OTPValidateStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
        }

        /// <summary>
        /// Keeps the SMS panel but hides the OTP entry.
        /// </summary>
        async void SmsFailLayout()
        {
            await logoStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await forgotPassFormStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await sendSmsStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn).ConfigureAwait(true);
            await sendEmailStack.ScaleTo(0, Constants.AnimationSpeed, Easing.SinOut).ConfigureAwait(true);
            await OTPValidateStack.ScaleTo(0, Constants.AnimationSpeed, Easing.SinOut).ConfigureAwait(true);
        }

        /// <summary>
        /// Masks only 13-character values: the first 7 and last 2 characters are kept and "****"
        /// replaces the 4 between them, so "ABCDEFGHIJKLM" becomes "ABCDEFG****LM". Null or any
        /// other length is returned unchanged.
        /// </summary>
        private string GetEncrptMobileNo(string mobile)
        {
           try
            {
                if (mobile != null && mobile.Length == 13)
                {
                    var prefix = mobile.Substring(0, 7);
                    var postfix = mobile.Substring(mobile.Length - 2, 2);
                    mobile = prefix + "****" + postfix;
                }
                else
                {
                    return mobile;
                }

            }
            catch (Exception e )
            {

            }
            // Any exception is swallowed, and the value reached so far is returned.
            return mobile;
           
        }

      

        private string GetEncrptEmail(string email)
        {

            try
            {
                if (!string.IsNullOrEmpty(email))
                {
                    string[] arr_email = email.Split('@');
                    // An address with no '@' or more than one is left unmasked.
                    if (arr_email != null && arr_email.Count() == 2)
                    {
                        // A local part shorter than two characters makes Substring throw; the
                        // catch then returns the address unchanged.
                        email = arr_email[0].Substring(0, 2) + "********" + "@" + arr_email[1];
                    }

                }
            }
            catch (Exception e)
            {

            }
            return email;
        }

        /// <summary>
        /// Clears all four hidden fields to null after a successful send, which also makes the send
        /// precondition fail until the email field is filled again.
        /// </summary>
        void ResetHidden()
        {
            hdnPartyCode.Text = null;
            hdnOverCompany.Text = null;
            hdnMobileNo.Text = null;
            hdnEmail.Text = null;
        }

        /// <summary>
        /// Clears only the party code and company fields to empty strings; the mobile and email
        /// fields keep their values.
        /// </summary>
        private void ShowInValidCustumer(ToastNotificationType toastNotificationType, string message, string errText)
        {
            hdnPartyCode.Text = "";
            hdnOverCompany.Text = "";
            entryAccountNumber.Focus();
            // Uses the standard toast duration with the caller's toast type and title.
            Utils.ShowToast(toastNotificationType, message, Constants.ToastTimeSpan, errText);
        }
    }
}
