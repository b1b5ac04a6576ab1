/*
 * Drives the sign-in page. LoginCommand runs Login, which checks the entered values, asks the
 * authentication service, and then either raises AuthenticationSuccess or shows a single error
 * dialog. IsBusy blocks a second attempt while one is running, and it is cleared before any error
 * dialog opens. ResetAllData clears only the password, so the username stays filled in.
 */
using System;
using System.Threading.Tasks;
using MobileApp.Contracts.Services;
using MobileApp.Helpers;
using MobileApp.Models.Internal;
using MobileApp.ViewModels.Base;
using Xamarin.Forms;

namespace MobileApp.ViewModels
{
    /// <summary>
    /// Signs the user in; AuthenticationSuccess tells the login page to open the app.
    /// </summary>
    public class LoginViewModel : AppViewModelBase
    {
        private readonly IAuthenticationService _authenticationService;
        private string _username;
        private string _password;
        private bool _showLoginPrompt;
        private Command _loginCmd;

        public event EventHandler AuthenticationSuccess;

        public LoginViewModel(IAuthenticationService authenticationService)
        {
            _authenticationService = authenticationService;
        }

        public string Username
        {
            get => _username;
            set => Set(() => Username, ref _username, value);
        }

        public string Password
        {
            get => _password;
            set => Set(() => Password, ref _password, value);
        }

        /// <summary>
        /// True when the user was sent back here because the session ended; the page says so.
        /// </summary>
        public bool ShowLoginPrompt
        {
            get => _showLoginPrompt;
            set => Set(() => ShowLoginPrompt, ref _showLoginPrompt, value);
        }

        /// <summary>
        /// Created on first read and cached, so bindings always get the same Command. Login catches
        /// its own errors, so the async lambda lets none escape.
        /// </summary>
        public Command LoginCommand => _loginCmd ?? (_loginCmd = new Command(async () => await Login()));

        public async Task Login()
        {
            // A tap while a sign-in is running is ignored rather than queued.
            if (IsBusy)
            {
                return;
            }

            // The username must contain a non-space character, but the password only has to be
            // non-empty, so a password made of spaces is sent as is.
            if (string.IsNullOrWhiteSpace(Username) || string.IsNullOrEmpty(Password))
            {
                await ShowDialog("Please enter your username and password.");
                return;
            }

            IsBusy = true;
            string error = null;
            try
            {
                // Only the username is trimmed; the password is passed unchanged.
                if (await _authenticationService.LoginUser(Username.Trim(), Password))
                {
                    ShowLoginPrompt = false;
                    // The password is cleared on success before listeners are told, so it is not
                    // left in the view model.
                    Password = null;
                    AuthenticationSuccess?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    error = "The username or password is incorrect.";
                }
            }
            catch (ApiErrorResponseException ex)
            {
                // The server's own error description is shown when it has one; otherwise the same
                // text as a plain rejection is used.
                error = ex.Error?.ErrorDescription ?? "The username or password is incorrect.";
            }
            catch (Exception ex)
            {
                ExceptionHelper.Handle(ex, "Login");
                error = "Sorry, there was a problem signing in. Please try again.";
            }
            finally
            {
                IsBusy = false;
            }

            if (error != null)
            {
                await ShowDialog(error);
            }
        }

        public override void ResetAllData()
        {
            Password = null;
        }
    }
}
