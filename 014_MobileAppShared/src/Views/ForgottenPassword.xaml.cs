/*
 * Drives a password reset page in three steps that share the page's view model as binding context.
 * First, an email address is looked up for its customer references, and a reset code is requested
 * for the first one; a picker appears when there is more than one reference. Next, the entered
 * code is checked with the API. Only after that check succeeds are the surname, postcode and new
 * password sent to finish the reset. Flags on the view model (SendLinkClicked, ValidResetCode,
 * PasswordReset) record how far the steps have got, and a successful reset pops the page after a
 * short pause.
 */
using System;
using System.Threading.Tasks;
using MobileApp.Shared.Common.Helpers;
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.ViewModels;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CYVETO.Api.ApiClient;
using CYVETO.Api.PublicInterface.Exceptions;
using CYVETO.Api.PublicInterface.Models;
using CYVETO.Api.PublicInterface.Models.Enums;
using MobileApp.Shared.Validators;
using MobileApp.Shared.Models;

namespace MobileApp.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgottenPassword : ContentPage
    {
        public ForgottenPassword()
        {
            InitializeComponent();
            // The picker stays hidden until an email lookup returns more than one customer
            // reference.
            crndropdown.IsVisible = false;
            ViewModel = new ForgottenPasswordViewModel();

            EmailAddress.Behaviors.Add(new EmailValidator());

            surname.Behaviors.Add(new MinLengthValidator(3));
            surname.Keyboard = Keyboard.Create(KeyboardFlags.Spellcheck);

            postcode.Behaviors.Add(new PostcodeValidator());
            postcode.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeCharacter);

            newPassword.Behaviors.Add(new PasswordValidator());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            LogHelper.Logger?.Info($"{Title}.OnAppearing");

            // A client token is requested only when the session has none yet. The task is started
            // and not awaited, so the page appears without waiting for it.
            if (SessionContext.Current.ApiAccessToken == null)
                try
                {
                    Task.Run(() => AuthenticationController.AuthenticateClient());
                }
                catch (NoConnectivityException)
                {
                    this.DisplayNoConnectivity();
                    // Without connectivity the send button is turned off, so no lookup is tried
                    // from this page.
                    sendLink.IsEnabled = false;
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                }
        }

        public ForgottenPasswordViewModel ViewModel
        {
            // Reads back through an as cast, so it gives null if BindingContext holds another
            // type.
            get => BindingContext as ForgottenPasswordViewModel;
            set => BindingContext = value;
        }

        protected async void SendLink_OnClick(object sender, EventArgs args)
        {
            // Connectivity is checked first; without it the handler returns before validation and
            // before the sender is disabled.
            if (!CommonHelper.HasConnectivity)
            {
                this.DisplayNoConnectivity();
                return;
            }

            if (!ViewModel.IsValid()) return;
            ViewHelper.DisableViewElement(sender);

            try
            {
                // Result makes this step wait for the lookup to finish. A failing lookup throws
                // here wrapped in an AggregateException, which the catch below takes.
                var crncodes = UserController.GetRefCodeFromEmail(new ResetPasswordLinkRequest
                {
                    EmailAddress = ViewModel.EmailAddress
                }).Result;

                // The first reference is used for the reset by default. An empty list makes this
                // index throw, which ends in the alert below.
                ViewModel.CustomerReference = crncodes[0].custRef.ToString();

                // For example, two references show the picker and one hides it. Either way, the
                // reset link goes to the first reference.
                if (crncodes.Count == 1)
                {
                    crndropdown.IsVisible = false;
                }
                else
                {
                    crndropdown.IsVisible = true;
                }

                // This request is awaited, so the page moves on to the code entry step only after
                // the reset email is sent. A failure of the request reaches the catch below.
                await Task.Run(() => UserController.ResetPasswordLink(new ResetPasswordLinkRequest
                {
                    CustomerReference = ViewModel.CustomerReference,
                    Company = Settings.CompanyNameForApi
                }));

                // SendLinkClicked moves the view to the code entry step. The send button stays off
                // until the code step fails or the email text changes.
                ViewModel.SendLinkClicked = true;
                sendLink.IsEnabled = false;

                ResetCodeHelp.IsVisible = true;
                // The picker only gets its items after the request above has gone out for the
                // first reference. Picking another reference later changes CustomerReference for
                // the reset and sends a new code for it, which is entered again.
                crndropdown.ItemsSource = crncodes;
                ResetCode.Focus();

            }
            catch (Exception)
            {
                await DisplayAlert("Ooops", "Unfortunately something went wrong. Re-check reset code.  please try again", "OK");
                // Clearing SendLinkClicked keeps the page on the email step for another try.
                ViewModel.SendLinkClicked = false;
            }

        }

        protected async void ResetCode_OnClick(object sender, EventArgs args)
        {
            // An invalid form clears ValidResetCode and turns the send button back on, so a new
            // code can be requested.
            if (!ViewModel.IsValid())
            {
                ViewModel.ValidResetCode = false;
                sendLink.IsEnabled = true;
                return;
            }

            ViewHelper.DisableViewElement(sender);

            try
            {
                // The continuation runs ValidCode only if the check completes without fault. If
                // the check faults, the continuation is cancelled and awaiting it throws, which
                // lands in the catch below.
                await Task.Run(() => UserController.ResetPasswordValidateToken(new ResetPasswordValidateTokenRequest
                {
                    CustomerReference = ViewModel.CustomerReference,
                    Token = ViewModel.ResetCode,
                    Company = Settings.CompanyNameForApi
                }))
                .ContinueWith(x => ValidCode(), TaskContinuationOptions.OnlyOnRanToCompletion);

                ViewModel.ShowResetCodeError = true;

            }
            catch (Exception)
            {
                await DisplayAlert("Ooops", "Unfortunately something went wrong. Re-check reset code.  please try again", "OK");
                ViewModel.ValidResetCode = false;
                sendLink.IsEnabled = true;
            }
        }

        private Task ValidCode()
        {
            // ValidCode runs on a pool thread as a continuation, so the view model change and
            // focus move are posted to the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                ViewModel.ValidResetCode = true;
                surname.Focus();
            });

            return Task.CompletedTask;
        }

        protected async void Reset_OnClick(object sender, EventArgs args)
        {
            // Password match is checked before the validators, so a mismatch shows its own message
            // and stops here.
            if (ViewModel.NewPassword != ViewModel.ConfirmPassword)
            {
                await DisplayAlert("Password", "Your new and confirm passwords do not match", "OK");
                return;
            }

            if (!ViewModel.IsValid()) return;

            ViewHelper.DisableViewElement(sender);

            try
            {
                await UserController.ResetPassword(new ResetPasswordRequest
                {
                    CustomerReference = ViewModel.CustomerReference,
                    Token = ViewModel.ResetCode,
                    Password = ViewModel.NewPassword,
                    Name = ViewModel.Surname,
                    Postcode = ViewModel.Postcode,
                    Company = Settings.CompanyNameForApi
                });

                ViewModel.PasswordReset = true;
                Reset.Text = "Password reset";

                // SuccessComplete is queued to the UI through a task that isn't awaited, so this
                // handler returns straight away.
                Task.Run(() =>
                {
                    AsyncHelper.RunAtUI(SuccessComplete);
                });

            }
            catch (ApiHttpErrorException apiEx)
            {
                // The "same as a previous password" API error shows its own message. Any other
                // ApiHttpErrorException shows the general message.
                if (apiEx.ApiHttpError.GetErrorCode() == ApiHttpErrorCodes.PasswordMustBeDifferentFromPrevious)
                {
                    ViewModel.PasswordReset = false;
                    await DisplayAlert("Reset password", "Password cannot be one of your last 3 previous passwords", "OK");
                }
                else
                {
                    ViewModel.PasswordReset = false;
                    await DisplayAlert("Information", "Apologies, unable to Reset the Password for you at this time, please try again another time", "OK");
                }
            }
            catch (Exception)
            {
                // Any failure that isn't an ApiHttpErrorException clears PasswordReset and shows
                // the general message.
                ViewModel.PasswordReset = false;
                await DisplayAlert("Information", "Apologies, unable to Reset the Password for you at this time, please try again another time", "OK");
            }
        }

        protected void SuccessComplete()
        {
            // After a two second pause the page is popped, but only if the navigation stack holds
            // a page.
            System.Threading.Thread.Sleep(2000);
            if (Navigation.NavigationStack.Count > 0)
            {
                Navigation.PopAsync();
            }
        }

        protected void showHideNewPassword_OnTapped(object sender, EventArgs args)
        {
            // Each tap flips masking and sets the label to what the next tap will do: masked shows
            // Show, unmasked shows Hide.
            newPassword.IsPassword = !newPassword.IsPassword;
            ((Label)sender).Text = newPassword.IsPassword ? "Show" : "Hide";
        }

        protected void showHideConfirmPassword_OnTapped(object sender, EventArgs args)
        {
            confirmPassword.IsPassword = !confirmPassword.IsPassword;
            ((Label)sender).Text = confirmPassword.IsPassword ? "Show" : "Hide";
        }

        protected void AuthenticationCredentialsChanged(object sender, TextChangedEventArgs args)
        {
            // Reset needs a non-blank surname and postcode and a new password of 8 or more
            // characters; a 7 character password keeps it off. The confirm password is compared
            // only in Reset_OnClick.
            Reset.IsEnabled = !string.IsNullOrWhiteSpace(ViewModel.Surname)
                && !string.IsNullOrWhiteSpace(ViewModel.Postcode)
                && !string.IsNullOrEmpty(ViewModel.NewPassword)
                && ViewModel.NewPassword.Length >= 8;
        }

        private void Surname_Completed(object sender, System.EventArgs e)
        {
                // Completing each entry moves focus along surname, postcode, new password and
                // confirm password.
                postcode.Focus();
        }

        private void Postcode_Completed(object sender, System.EventArgs e)
        {
                newPassword.Focus();
        }

        private void NewPassword_Completed(object sender, System.EventArgs e)
        {
                confirmPassword.Focus();
        }

        private void CustRef_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only an exact 8 character value enables sending; 7 or 9 characters disable it.
            sendLink.IsEnabled = !string.IsNullOrWhiteSpace(e.NewTextValue) && e.NewTextValue.Length == 8;
        }

        private void ResetCode_Completed(object sender, EventArgs e)
        {
            // A code of 4 or more characters submits as if the button were tapped, with the entry
            // passed as sender.
            if (!string.IsNullOrWhiteSpace(ViewModel.ResetCode) && ViewModel.ResetCode.Length >= 4)
            {
                ResetCode_OnClick(ResetCode, e);
            }
        }

        private void EmailAddress_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any non-blank email enables sending, which also turns the button back on after a
            // link was sent.
            sendLink.IsEnabled = !string.IsNullOrWhiteSpace(e.NewTextValue);
        }

        private async void crndropdown_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A SelectedIndex of -1 means no item is selected. The alert is started without being
            // awaited.
            if (crndropdown.SelectedIndex == -1)
            {
                DisplayAlert("CRN", "Please Select CRN ", "Cancel");
            }
            else
            {
                CRNLists selectedrefcode = crndropdown.SelectedItem as CRNLists;
                // A reset code is good only for the reference it was sent for.
                if (selectedrefcode.custRef == ViewModel.CustomerReference) return;
                // The chosen reference replaces the stored one before a new code is requested for
                // it.
                ViewModel.CustomerReference = selectedrefcode.custRef;
                try
                {
                    await Task.Run(() => UserController.ResetPasswordLink(new ResetPasswordLinkRequest
                    {
                        CustomerReference = ViewModel.CustomerReference,
                        Company = Settings.CompanyNameForApi
                    }));
                    // Back to the code entry step for the code just sent.
                    ViewModel.ValidResetCode = false;
                }
                catch (Exception)
                {
                    // On failure the new reference stays stored and ValidResetCode keeps its
                    // value.
                    await DisplayAlert("Ooops", "Unfortunately something went wrong. please try again", "OK");
                }
            }
        }
    }
}
