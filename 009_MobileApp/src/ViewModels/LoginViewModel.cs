/*
 * Drives the login page: it preloads the last saved login, validates the form and calls
 * APIHelper.Login. On success it stores the login and a JWT in secure storage and replaces the
 * main page with the requests view. IsValid is cleared while the saved login is read and while a
 * request runs, and set back afterwards. The reply is a dot-separated token whose fourth part is
 * decrypted and checked against a minimum version before anything is saved. Alerts, loader calls
 * and page changes are posted to the main thread.
 */
using MobileApp.Dictionaries;
using MobileApp.Helpers;
using MobileApp.Model;
using MobileApp.Resources;
using MobileApp.View;
using MobileApp.View.Login;
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace MobileApp.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        Page _page;
        public LoginModel LoginModel { get; set; } = new LoginModel();
        /// <summary>
        /// Invoked on the main thread when login returns no token. The page must assign it before
        /// submitting, because it is called without a null check.
        /// </summary>
        public Action DisplayInvalidLoginPrompt;
        public LoginViewModel(Page page)
        {
            _page = page;
            SubmitCommand = new Command(OnSubmit);
            // Set through the field, so no notification is raised before the background read below
            // sets it to true.
            isValid = false;
            Task.Run(async () => {
                // May be null when no login was saved before. UserLogin is then notified on the
                // main thread so the entry shows the loaded value.
                LoginModel.UserLogin = await SecureStorage.GetAsync(AppConstants.UserLoginKey);
                IsValid = true;
                Device.BeginInvokeOnMainThread(() => { OnPropertyChanged("UserLogin"); });
            });
        }

        public ICommand SubmitCommand
        {
            get;
            protected set;
        }
        public ICommand ShowSettings =>
            new Command(() =>
            {
                // Replaces the whole main page rather than pushing onto the current navigation
                // stack.
                Application.Current.MainPage = new NavigationPage(new LoginSettingsView())
                {
                    BarBackgroundColor = Color.FromHex(AppConstants.BackgroundColor),
                    BarTextColor = Color.FromHex(AppConstants.BlackHexColor)
                };
            });
        /// <summary>
        /// Read from the shared DictionariesRepo instance on each access.
        /// </summary>
        public ObservableCollection<String> Performers => DictionariesRepo.getInstance().Performers;
        public String UserLogin
        {
            get => LoginModel.UserLogin;
            set
            {
                this.LoginModel.UserLogin = value;
                OnPropertyChanged(nameof(UserLogin));
            }
        }
        public String Password
        {
            get => LoginModel.Password;
            set
            {
                LoginModel.Password = value;
                OnPropertyChanged(nameof(Password));
            }
        }
        public string Version => AppResource.Version + " " + VersionTracking.CurrentVersion;
        bool isValid;
        public bool IsValid
        {
            get => isValid;
            set
            {
                isValid = value;
                OnPropertyChanged(nameof(IsValid));
            }
        }
        public void OnSubmit()
        {
            if (ValidationHelper.IsFormValid(LoginModel, _page))
            {
                UIHelper.ShowLoader();
                // Cleared while the request runs; every path below sets it back to true.
                IsValid = false;
                Task.Run(async () => {
                    var loginToken = await APIHelper.Login(LoginModel.UserLogin, LoginModel.Password);
                    if (!String.IsNullOrEmpty(loginToken))
                    {
                        var tokenData = loginToken.Split('.');
                        // Expects exactly four dot-separated parts. For "a.b.c.d", "a.b.c" is kept
                        // as the JWT and "d" is decrypted as the version; three or five parts lead
                        // to the data error.
                        if (tokenData.Length != 4)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                UIHelper.HideLoader();
                                Application.Current.MainPage.DisplayAlert(AppResource.Error, AppResource.ErrorGetData, "OK");
                            }
                            );
                            // IsValid is reset on this path, so the submit button can be used
                            // again.
                            IsValid = true;
                            return;
                        }
                        else
                        {
                            string jwtToken = tokenData[0] + "." + tokenData[1] + "." + tokenData[2];
                            // A fourth part that does not parse as an integer skips the version
                            // check, and login continues. Only a parsed value below
                            // MIN_PULT_VERSION stops it.
                            if (Int32.TryParse(CryptoHelper.DecryptCombined(tokenData[3]), out int pultVersion) 
                                && pultVersion < AppConstants.MIN_PULT_VERSION)
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    UIHelper.HideLoader();
                                    Application.Current.MainPage.DisplayAlert(AppResource.Error, AppResource.InvalidPultVersion, "OK");
                                }
                                );
                                // This path also resets IsValid.
                                IsValid = true;
                                return;
                            }
                            // Both values are saved before the page switch, so a later
                            // LoginViewModel preloads this login.
                            await SecureStorage.SetAsync(AppConstants.UserLoginKey, LoginModel.UserLogin);
                            await SecureStorage.SetAsync(AppConstants.JwtTokenSecureKey, jwtToken);
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Application.Current.MainPage = new NavigationPage(new RequestsView())
                                {
                                    BarBackgroundColor = Color.FromHex(AppConstants.BackgroundColor),
                                    BarTextColor = Color.FromHex(AppConstants.BlackHexColor)
                                };
                            }
                            );
                        }
                    }
                    else
                    {
                        // Authentication failed
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.DisplayInvalidLoginPrompt();
                            // After a rejected login, the entered password is cleared and the user
                            // name stays.
                            this.Password = string.Empty;
                            this.OnPropertyChanged(nameof(Password));
                        });
                    }
                    // Reached after both the success and rejected paths; the early returns above
                    // hide the loader themselves.
                    Device.BeginInvokeOnMainThread(() => 
                    {
                        UIHelper.HideLoader();
                    });
                    IsValid = true;
                });
            }
        }
    }
}
