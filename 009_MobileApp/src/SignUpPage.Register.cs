/*
 * Runs the sign-up page's two registration flows and the animations that hide and restore its
 * form. Register checks the OTP, registers the account, sets the password with the token returned
 * by registration, then authenticates, stores credentials and navigates onward; each step runs
 * only if the one before succeeded. RegisterUser checks the OTP against a fixed company code,
 * registers, and pops the page on success. Both flows share ViewModel.IsBusy as a re-entry guard
 * and the layoutActivityIndicator overlay, which their finally blocks always scale down, hide and
 * unbusy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using ValtaTra.Engage.Models.Mobile;
using ValtaTra.Engage.Portable.Enums;
using MobileApp.Resx;
using Plugin.DeviceInfo;
using Plugin.Toasts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    [SuppressMessage("ReSharper", "RedundantStringFormatCall")]
    [SuppressMessage("ReSharper", "RedundantExplicitArrayCreation")]
    [SuppressMessage("ReSharper", "LocalizableElement")]
	public partial class SignUpPage : SignUpPageXaml
	{
        protected async Task Register()
        {
            // Password fields are not checked here; if any of these three are empty, the method
            // does nothing and shows no message.
            if (!string.IsNullOrEmpty(entryAccountNumber.Text) &&
                !string.IsNullOrEmpty(entryOTPNumber.Text) &&
                !string.IsNullOrEmpty(entryMobileNumber.Text))
            {
                await App.ExecuteIfConnected(async () =>
                {
                    var showAlert = false;

                    // A tap that arrives while a previous attempt is still running returns
                    // silently, before the indicator or any request.
                    if (ViewModel.IsBusy)
                        return;

                    try
                    {
                        ViewModel.IsBusy = true;

                        ViewModel.IndicatorMsg = AppResources.RegisterUser;
                        layoutActivityIndicator.IsVisible = true;
                        // The indicator is animated in before password validation, so a rejected
                        // password still shows it briefly before the finally block hides it.
                        await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed,
                            Easing.CubicIn);

                        // On failure, the return leaves the try block, so finally still scales the
                        // indicator out and clears IsBusy.
                        if (!ValidatePassword(entryPassword.Text, entryPasswordReEnter.Text))
                        {
                            ViewModel.IsBusy = false;
                            Utils.ShowToast(ToastNotificationType.Error, AppResources.PasswordDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
                            return;
                        }

                        // The mobile number is the dial code plus the entered number with any '+'
                        // removed and "00" prefixed, e.g. "+971" and "501234567" become
                        // "00971501234567".
                        var parameters = new Dictionary<string, string>
                        {
                            { "MobileNo", "00" + (lblMobileCode.Text + entryMobileNumber.Text).Replace("+", "") },
                            { "OTP", entryOTPNumber.Text },
                            { "CompanyCode", hdnOverCompany.Text },
                        };

                        // The OTP check must return ResultCode exactly "SUCCESS"; unlike the later
                        // checks, this comparison is case-sensitive.
                        var result =
                            await App.CallValidateOTPQuickPayAsync<Message>(App.MobileApi.BeginUpdateWebOptStatus,
                                App.MobileApi.EndUpdateWebOptStatus, parameters);

                        if (result != null && result.ResultCode=="SUCCESS")
                        {
                            var parameters1 = new Dictionary<string, string>
                            {
                                { "Mode", Source.AppRegistration.ToString() },
                                { "AccountNumber", entryAccountNumber.Text },
                                { "MobileNo", "00" + (lblMobileCode.Text + entryMobileNumber.Text).Replace("+", "") },
                                { "Email", entryEmail.Text },
                                { "CompanyCode", hdnOverCompany.Text }
                            };

                            // Registration sends the same normalized mobile number as the OTP
                            // step, plus the email and the hidden company code.
                            var result1 =
                                await App.CallMobileApiUnauthenticatedAsync<Message>(
                                    App.MobileApi.BeginRegisterUser,
                                    App.MobileApi.EndRegisterUser, parameters1);

                            // Here result1 is not null-checked; a null response throws into the
                            // catch, which shows the generic exception toast.
                            if (result1.ResultCode.ToUpper() == "SUCCESS")
                            {
                                // The ResultMessage from a successful registration is passed on as
                                // the Token that authorizes setting the first password.
                                var parameters2 = new Dictionary<string, string>
                                {
                                    {"NewPassword", entryPassword.Text},
                                    {"OSSLogin", entryAccountNumber.Text },
                                    {"Token",  result1.ResultMessage},
                                };

                                var result2 = await App.CallMobileApiUnauthenticatedAsync<Message>(
                                    App.MobileApi.BeginUpdateUserPasswordUnAuth,
                                    App.MobileApi.EndUpdateUserPasswordUnAuth, parameters2);


                                if (result2 != null && result2.ResultCode.ToUpper() == "SUCCESS")
                                {
                                    var parameters3 = new Dictionary<string, string>
                                {
                                    {"OSSLogin", entryAccountNumber.Text},
                                    {"Password", entryPassword.Text},
                                    {"DeviceID", Settings.DeviceReference},
                                    {"DeviceModel", CrossDeviceInfo.Current.Model},
                                    {"DeviceVersion", CrossDeviceInfo.Current.Version},
                                    {"DevicePlatform", CrossDeviceInfo.Current.Platform.ToString()},
                                    {"DeviceIdiom", Device.Idiom.ToString()},
                                    {"AppVersion", DependencyService.Get<IInfoService>().AppVersion}
                                };

                                    // The response is cast with 'as', so a result that is not a
                                    // TokenProviderResponse becomes null and the success branch
                                    // below is skipped.
                                    var authenticationResult =
                                       await App.CallMobileApiUnauthenticatedAsync<Message>(
                                            App.MobileApi.BeginAuthenticateUser,
                                            App.MobileApi.EndAuthenticateUser, parameters3) as
                                            TokenProviderResponse;

                                    // Without a token, no message is shown; the finally block just
                                    // removes the indicator.
                                    if (authenticationResult?.Token != null)
                                    {
                                        // Credentials and claims are stored and OnSuccessfulLogin
                                        // is awaited before any navigation, so the next page
                                        // starts in a logged-in state.
                                        App.StoreService.SaveCredentials(entryAccountNumber.Text, authenticationResult.Token);
                                        App.CurrentTokenClaims = authenticationResult.Claims;
                                        await App.Current.OnSuccessfulLogin();

                                        // HideLayout is async void and not awaited, so the form
                                        // fades while the code below continues.
                                        HideLayout();
                                        ViewModel.IndicatorMsg = AppResources.LoadingIndicator;

                                        // A null IsFirstLogin counts as false and leads straight
                                        // to RootPage; only first logins are offered PIN setup or
                                        // the walkthrough.
                                        if (authenticationResult.IsFirstLogin.GetValueOrDefault())
                                        {
                                            var decision = await DisplayAlert(AppResources.UsePINText, AppResources.UsePINDesc, AppResources.YesText, AppResources.NoText);
                                            if (decision)
                                                await Navigation.PushModalAsync(new PINNumberPage(PinViewType.CREATE, false));
                                            else
                                                await Navigation.PushModalAsync(new WalkThroughPage());
                                        }
                                        else
                                        {
                                            await Navigation.PushModalAsync(new RootPage());
                                        }
                                    }
                                }
                                else
                                {
                                    showAlert = false;
                                    // Reached when the password update fails; the account may
                                    // already be registered at this point.
                                    Utils.ShowToast(ToastNotificationType.Error, AppResources.LoginAgain, Constants.ToastTimeSpan, AppResources.ErrorText);
                                }
                            }
                            else
                            {
                                // The server's own ResultMessage from registration is shown as the
                                // error text.
                                Utils.ShowToast(ToastNotificationType.Error, result1.ResultMessage, Constants.ToastTimeSpan, AppResources.ErrorText);
                            }
                        }
                        else
                        {
                            Utils.ShowToast(ToastNotificationType.Error, AppResources.InvalidOtp, Constants.ToastTimeSpan, AppResources.ErrorText);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The toast is deferred via showAlert so it appears only after the finally
                        // block has removed the indicator.
                        showAlert = true;
                        // The log message includes the entered account number and mobile number
                        // for tracing.
                        Utils.LogError(ex, GetType().Name, "Error in Sigup Register " + entryAccountNumber.Text + " " + entryMobileNumber.Text);
                    }
                    finally
                    {
                        await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed,
                            Easing.CubicOut);
                        layoutActivityIndicator.IsVisible = false;
                        ViewModel.IsBusy = false;
                    }

                    // Only an exception sets showAlert to true, so handled failures never get this
                    // second, generic toast.
                    if (showAlert)
                        Utils.ShowToast(ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
                });
            }
        }

        /// <summary>
        /// Accepts the password only if both entries match and it is 8 to 50 characters long with
        /// at least one uppercase letter, one lowercase letter and one digit, and no other kind of
        /// character.
        /// </summary>
        private bool ValidatePassword(string password, string repassword)
        {

            // A null in either field or any mismatch is rejected before the character checks.
            if (password == null || repassword == null || password != repassword)
                return false;


            bool length = password.Length >= 8 && password.Length <= 50;
            bool upperCase = false;
            bool lowerCase = false;
            bool digit = false;
            bool symbol = false;
            // When the length is out of range the loop is skipped and the method returns false
            // below.
            if (length)
            {
                foreach (char c in password)
                {
                    // Any character that is not upper, lower or a digit, including a space, sets
                    // symbol; e.g. "Abcdefg1" passes, while "Abcdefg1!" fails.
                    if (Char.IsUpper(c)) upperCase = true;
                    else if (Char.IsLower(c)) lowerCase = true;
                    else if (Char.IsDigit(c)) digit = true;
                    else if (!Char.IsDigit(c) && !Char.IsLower(c) && !Char.IsUpper(c)) symbol = true;
                }
            }
            // Any such other character rejects the password, however strong it is otherwise.
            if (symbol)
                return false;

            return length && upperCase && lowerCase && digit;
        }


        protected async Task RegisterUser()
        {
            // Unlike Register, this flow shows a required-fields toast when the account number is
            // empty.
            if (!string.IsNullOrEmpty(entryAccountNumber.Text))
            {
                await App.ExecuteIfConnected(async () =>
                {
                    var showAlert = false;

                    if (ViewModel.IsBusy)
                        return;

                    try
                    {

                        // Only null is rejected here, so an empty OTP string still goes to the
                        // server. In the else branch, IsBusy is never set, but finally still runs
                        // the hide animation.
                        if (entryOTPNumber.Text != null)
                        {
                            ViewModel.IsBusy = true;

                            ViewModel.IndicatorMsg = AppResources.ValidatingCredentialsIndicator;
                            layoutActivityIndicator.IsVisible = true;
                            await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed,
                                Easing.CubicIn);


                            //Validate OTP First
                            var OTV_parameters = new Dictionary<string, string>
                            {
                                { "PartyId", hdnPartyCode.Text },
                                { "MobileNo", "00" + (lblMobileCode.Text + entryMobileNumber.Text).Replace("+", "") },
                                { "OTP", entryOTPNumber.Text },
                                { "CompanyCode", "MEDC" }
                            };

                            // This flow validates the OTP with the party code and the fixed
                            // company code "MEDC", not the hidden company field that Register
                            // uses.
                            var otvresult =
                                await App.CallValidateOTPQuickPayAsync<Message>(App.MobileApi.BeginValidateOTP,
                                    App.MobileApi.EndValidateOTP, OTV_parameters);

                            if (otvresult != null && otvresult.ResultCode=="SUCCESS")
                            {
                                var parameters = new Dictionary<string, string>
                                {
                                    { "Mode", Source.AppRegistration.ToString() },
                                    { "AccountNumber", entryAccountNumber.Text },
                                     {"CompanyCode", "MEDC" }
                                };

                                var result =
                                    await App.CallMobileApiUnauthenticatedAsync<Message>(
                                        App.MobileApi.BeginRegisterUser,
                                        App.MobileApi.EndRegisterUser, parameters);

                                // Any ResultCode other than "ERROR", compared case-insensitively,
                                // counts as success here, whereas Register demands "SUCCESS".
                                if (result.ResultCode.ToUpper() != "ERROR")
                                {
                                    Utils.ShowToast(ToastNotificationType.Success, result.ResultMessage, Constants.ToastTimeSpan, AppResources.SuccessText);
                                    // After a successful registration, the page is popped from the
                                    // navigation stack, and the server's message has already been
                                    // shown as a success toast.
                                    await Navigation.PopAsync();
                                }
                                else
                                {
                                    Utils.ShowToast(ToastNotificationType.Error, result.ResultMessage, Constants.ToastTimeSpan, AppResources.ErrorText);
                                }
                            }
                            else
                            {
                                Utils.ShowToast(ToastNotificationType.Error, AppResources.InvalidOtp, Constants.ToastTimeSpan, AppResources.ErrorText);
                            }
                        }
                        else
                        {
                            Utils.ShowToast(ToastNotificationType.Error, AppResources.RepeatEmailValidation, Constants.ToastTimeSpan, AppResources.ErrorText);
                        }

                        
                    }
                    catch (Exception ex)
                    {
                        showAlert = true;
                        Utils.LogError(ex, GetType().Name, "Error in Sigup RegisterUser " + entryAccountNumber.Text);
                        // ShowLayout is async void and not awaited, so the form's restore
                        // animation runs while finally hides the indicator.
                        ShowLayout();
                    }
                    finally
                    {
                        await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed,
                            Easing.CubicOut);
                        layoutActivityIndicator.IsVisible = false;
                        ViewModel.IsBusy = false;
                    }

                    if (showAlert)
                        Utils.ShowToast(ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
                });
            }
            else
                Utils.ShowToast(ToastNotificationType.Error, AppResources.RequiredFieldsDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
        }

        /// <summary>
        /// This hides the code and register sections and scales the logo, then the form, back to
        /// full size and opacity, one after the other.
        /// </summary>
        private async void ShowLayout()
        {
            otpStack.IsVisible = false;
            RegisterStack.IsVisible = false;
            // Within each stack, the scale and the fade run together through Task.WhenAll.
            await Task.WhenAll(logoStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn), logoStack.FadeTo(1, Constants.AnimationSpeed, Easing.SinIn));
            await Task.WhenAll(registerFormStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn), registerFormStack.FadeTo(1, Constants.AnimationSpeed, Easing.SinIn));
        }

        /// <summary>
        /// Fades the logo to full transparency, then the form, one after the other. Only opacity
        /// changes; visibility and scale are left as they are.
        /// </summary>
        private async void HideLayout()
        {
            await logoStack.FadeTo(0, Constants.AnimationSpeed, Easing.SinIn);
            await registerFormStack.FadeTo(0, Constants.AnimationSpeed, Easing.SinIn);
        }
    }
}
