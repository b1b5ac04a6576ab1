/*
 * Lets a user set a new password and sends it to the mobile API through one of two calls, picked
 * by whether an auth token was supplied. The constructors store the context that `Initialize` and
 * the submit handler read later. `Initialize` chains keyboard focus through the entries and routes
 * both the submit button and the confirm entry's Completed event to `OnSubmitButtonClicked`. That
 * handler uses the token-based unauthenticated call when `_authtoken` is non-empty and the
 * authenticated call otherwise. Both paths check for empty fields, the password policy, mismatched
 * confirmation and a busy view model, and they reset the activity indicator in a finally block.
 */
using System;
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Models.Mobile;
using ValtaTra.Engage.Portable;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using MobileApp.Resx;
using Plugin.Toasts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;

namespace MobileApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : ChangePasswordPageXaml
    {
        /// <summary>
        /// Sent as "AccessCode" by the authenticated path, and only when `_forcePassChange` is
        /// true.
        /// </summary>
        private string _accessCode;
        /// <summary>
        /// When true, the old-password row is hidden and no "OldPassword" is required. On a
        /// successful authenticated update it also switches navigation to the dashboard instead of
        /// popping this page.
        /// </summary>
        private bool _forcePassChange;
        /// <summary>
        /// A non-empty value makes `OnSubmitButtonClicked` take the unauthenticated, token-based
        /// path.
        /// </summary>
        private string _authtoken;
        /// <summary>
        /// Sent as "OSSLogin" by the unauthenticated path.
        /// </summary>
        private string _partyCode;
        /// <summary>
        /// Sent as "PartyId" by the unauthenticated path.
        /// </summary>
        private string _partId;

        /// <summary>
        /// Leaves `_authtoken` null, so submissions from a page built this way always use the
        /// parameterless `UpdatePassword`.
        /// </summary>
        public ChangePasswordPage(string accessCode = null, bool forcePassChange = false)
        {
            NavigationPage.SetHasNavigationBar(this, true);

            _accessCode = accessCode;
            _forcePassChange = forcePassChange;
            // Must come after the fields are assigned, because `Initialize` reads
            // `_forcePassChange`.
            Initialize();
        }
        /// <summary>
        /// Leaves `_accessCode` null; this page's submissions go to the unauthenticated call
        /// whenever `authtoken` is non-empty.
        /// </summary>
        public ChangePasswordPage(string authtoken, string partyCode, string partyId, bool forcePassChange = false)
        {
            NavigationPage.SetHasNavigationBar(this, true);

            _forcePassChange = forcePassChange;
            _authtoken = authtoken;
            _partyCode = partyCode;
            _partId = partyId;
            Initialize();
        }

        protected override void Initialize()
        {
            InitializeComponent();

            // In forced mode the current password is not asked for, so its row is hidden.
            if (_forcePassChange)
            {
                oldPassStack.IsVisible = false;
                entryOldPassword.Completed += (sender, e) =>
                {
                    if (!string.IsNullOrEmpty(entryOldPassword.Text))
                    {
                        entryNewPassword.Focus();
                    }
                };
            }

            // Moves focus to the confirm entry only if something was typed; an empty new password
            // leaves focus where it is.
            entryNewPassword.Completed += (sender, e) =>
            {
                if (!string.IsNullOrEmpty(entryNewPassword.Text))
                {
                    entryConfirmPassword.Focus();
                }
            };

            // Pressing return in the confirm entry runs the same submit logic as the button.
            entryConfirmPassword.Completed += OnSubmitButtonClicked;
            btnSubmit.Clicked += OnSubmitButtonClicked;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // RTL fix
            if (ViewModel.LayoutDirection == "RTL")
            {
                Grid.SetColumn(lblOldPass, 1);
                lblOldPass.HorizontalOptions = LayoutOptions.EndAndExpand;

                Grid.SetColumn(lblNewPassMsg, 0);
                lblNewPassMsg.HorizontalOptions = LayoutOptions.StartAndExpand;

                Grid.SetColumn(frameNewPass, 1);
                frameNewPass.HorizontalOptions = LayoutOptions.EndAndExpand;

                Grid.SetColumn(lblConfirmPassMsg, 0);
                lblConfirmPassMsg.HorizontalOptions = LayoutOptions.StartAndExpand;

                Grid.SetColumn(lblConfirmPass, 1);
                lblConfirmPass.HorizontalOptions = LayoutOptions.EndAndExpand;
            }
        }

        /// <summary>
        /// Builds the request from the stored party code, party id and token fields plus the new
        /// password, then calls the unauthenticated API.
        /// </summary>
        private async System.Threading.Tasks.Task UpdatePassword(string authToken)
        {
            await App.ExecuteIfConnected(async() =>
            {
                var showAlert = false;
                var setBusy = false;
                try
                {
                    // Checked before the busy flag and the indicator, so a missing field shows
                    // only a toast.
                    if (string.IsNullOrEmpty(entryNewPassword.Text) || string.IsNullOrEmpty(entryConfirmPassword.Text))
                    {
                        Utils.ShowToast(ToastNotificationType.Error, AppResources.RequiredFieldsDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
                        return;
                    }

                    // Returns without setting `setBusy`, so the finally block will not clear a
                    // flag owned by a submission already in progress.
                    if (ViewModel.IsBusy)
                        return;

                    ViewModel.IsBusy = true;
                    setBusy = true;
                    ViewModel.IndicatorMsg = AppResources.LoadingIndicator;
                    // On this path the indicator appears before validation, so policy and mismatch
                    // failures also pass through the finally block that hides it.
                    await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);
                    layoutActivityIndicator.IsVisible = true;
                    PasswordRules passwordRules;
                    // `Validate` reports which criteria failed through `passwordRules`; the popup
                    // lists those failed criteria instead of a generic message.
                    if (!PasswordPolicy.Validate(entryNewPassword.Text, out passwordRules))
                    {
                        // Password requirement
                        var passwordRulesTooltip = new PopupMessagePage(Utils.GetPasswordFailedCriteria(passwordRules));
                        await Navigation.PushPopupAsync(passwordRulesTooltip);
                        return;
                    }

                    // `string.Equals(string)` compares ordinally and is case-sensitive, so "Abc1"
                    // and "abc1" count as a mismatch.
                    if (!entryConfirmPassword.Text.Equals(entryNewPassword.Text))
                    {
                        Utils.ShowToast(ToastNotificationType.Error, AppResources.ConfirmPassDescription, Constants.ToastTimeSpan, AppResources.ErrorText);
                        return;
                    }
                    else
                    {
                        var changePasswordParams = new Dictionary<string, string>()
                        {
                            {"NewPassword", entryNewPassword.Text},
                            {"OSSLogin", _partyCode},
                            {"PartyId", _partId},
                            {"Token", _authtoken}
                        };

                        var response = await App.CallMobileApiUnauthenticatedAsync<Message>(App.MobileApi.BeginUpdateUserPasswordUnAuth, App.MobileApi.EndUpdateUserPasswordUnAuth, changePasswordParams) as BaseModel;
                        // Success needs a non-null response and a `ResultCode` that upper-cases to
                        // "SUCCESS". For example, "Success" passes, while a null response or null
                        // code gives the error toast.
                        if (response != null && response.ResultCode != null && response.ResultCode.ToUpper() == "SUCCESS")
                        {
                            // This toast is shown for twice the usual duration, as the page then
                            // moves to login.
                            Utils.ShowToast(ToastNotificationType.Success, AppResources.PasswordUpdated, Constants.ToastTimeSpan * 2, AppResources.SuccessText);
                            await Navigation.PushAsync(new LoginPage());
                        }
                        else
                        {
                            Utils.ShowToast(ToastNotificationType.Error, AppResources.UnableToUpdatePassword, Constants.ToastTimeSpan, AppResources.ErrorText);
                            return;
                        }
                    }
                }
                catch (Exception e)
                {
                    // The toast is deferred until after the finally block, so the indicator is
                    // already scaled away when the error appears.
                    showAlert = true;
                    Utils.LogError(e, GetType().Name, $"Error in ChangePassword UpdatePassword {App.CurrentUser?.PartyCode}");
                }
                finally
                {
                    await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                    // `setBusy` is true only if this call set `IsBusy`, so an early return never
                    // clears another submission's flag.
                    if (setBusy)
                        ViewModel.IsBusy = false;
                    layoutActivityIndicator.IsVisible = false;
                }
                if (showAlert)
                {
                    Utils.ShowToast(ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
                }
            });
        }

        /// <summary>
        /// Calls the authenticated API. The old password is sent in normal mode; the access code is
        /// sent in forced mode.
        /// </summary>
        private async System.Threading.Tasks.Task UpdatePassword()
        {
            await App.ExecuteIfConnected(async() =>
            {
                var showAlert = false;
                var setBusy = false;
                try
                {
                    if (string.IsNullOrEmpty(entryNewPassword.Text) || string.IsNullOrEmpty(entryConfirmPassword.Text))
                    {
                        Utils.ShowToast(ToastNotificationType.Error, AppResources.RequiredFieldsDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
                        return;
                    }

                    var enquiryParams = new Dictionary<string, string>();
                    // Outside forced mode an empty old password stops the submission with the same
                    // required-fields toast.
                    if (!_forcePassChange)
                    {
                        if (!string.IsNullOrEmpty(entryOldPassword.Text))
                            enquiryParams.Add("OldPassword", entryOldPassword.Text);
                        else
                        {
                            Utils.ShowToast(ToastNotificationType.Error, AppResources.RequiredFieldsDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
                            return;
                        }
                    }

                    PasswordRules passwordRules;
                    if (!PasswordPolicy.Validate(entryNewPassword.Text, out passwordRules))
                    {
                        // Password requirement
                        var passwordRulesTooltip = new PopupMessagePage(Utils.GetPasswordFailedCriteria(passwordRules));
                        await Navigation.PushPopupAsync(passwordRulesTooltip);
                        return;
                    }
                    else
                    {
                        if (!entryConfirmPassword.Text.Equals(entryNewPassword.Text))
                        {
                            Utils.ShowToast(ToastNotificationType.Error, AppResources.ConfirmPassDescription, Constants.ToastTimeSpan, AppResources.ErrorText);
                            return;
                        }
                        else
                        {
                            // Unlike the token path, the busy check and the indicator come after
                            // all validation, so validation failures never animate the indicator.
                            if (ViewModel.IsBusy)
                                return;

                            ViewModel.IsBusy = true;
                            setBusy = true;
                            ViewModel.IndicatorMsg = AppResources.LoadingIndicator;
                            await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);

                            enquiryParams.Add("NewPassword", entryNewPassword.Text);

                            // `_accessCode` may still be null here if the first constructor was
                            // called without one.
                            if (_forcePassChange)
                                enquiryParams.Add("AccessCode", _accessCode);
                        }
                    }

                    var response = await App.CallMobileApiAuthenticatedAsync<Message>(App.MobileApi.BeginUpdateUserPassword, App.MobileApi.EndUpdateUserPassword, enquiryParams) as BaseModel;
                    // Anything other than "ERROR", compared case-insensitively, is treated as
                    // success. The server's `ResultMessage` is shown in either case.
                    if (response.ResultCode.ToUpper() != "ERROR")
                    {
                        Utils.ShowToast(ToastNotificationType.Success, response.ResultMessage, Constants.ToastTimeSpan, AppResources.SuccessText);

                        if (_forcePassChange)
                        {
                            // Forced password change
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await Navigation.PushModalAsync(new RootPage(MenuType.Dashboard));
                            });
                        }
                        else
                        {
                            // Reset password
                            await Navigation.PopAsync();
                        }
                    }
                    else
                    {
                        Utils.ShowToast(ToastNotificationType.Error, response.ResultMessage, Constants.ToastTimeSpan, AppResources.ErrorText);
                    }
                }
                catch (Exception e)
                {
                    showAlert = true;
                    Utils.LogError(e, GetType().Name, $"Error in ChangePassword UpdatePassword {App.CurrentUser?.PartyCode}");
                }
                finally
                {
                    // Only the scale is reset here; `IsVisible` is left as it was on this path.
                    await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                    if (setBusy)
                        ViewModel.IsBusy = false;
                }
                if (showAlert)
                {
                    Utils.ShowToast(ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
                }
            });
        }

        /// <summary>
        /// Shows the new-password guidance text in a popup.
        /// </summary>
        async void OnNewPassTapped(object sender, EventArgs args)
        {
            var newPasswordTooltip = new PopupMessagePage(AppResources.NewPasswordTooltip);
            await Navigation.PushPopupAsync(newPasswordTooltip);
        }

        async void OnSubmitButtonClicked(object sender, EventArgs e)
        {
            // An empty or null token selects the authenticated path; otherwise the stored token is
            // passed to the unauthenticated overload.
            if (string.IsNullOrEmpty(_authtoken))
            {
                await UpdatePassword();
                return;
            }
            await UpdatePassword(_authtoken);
        }
    }
}
