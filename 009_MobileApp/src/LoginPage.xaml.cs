/*
 * Drives the sign-in screen of a Xamarin.Forms app. It wires the form's entries and buttons,
 * adjusts padding and layout for platform, device idiom and right-to-left text, fetches the
 * unauthenticated configuration once the page is loaded, and authenticates the typed credentials
 * against the mobile API. `ViewModel.IsBusy` is the state shared by the configuration fetch and
 * the sign-in, and each shows and hides the same activity indicator around its call. On a
 * successful sign-in the layout fades out and `App.Current.MainPage` is replaced according to the
 * login result and the account count. After a failure, the form stays on screen for another try.
 */
using ValtaTra.Engage.Models.Mobile;
using Plugin.DeviceInfo;
using Plugin.Toasts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp
{
    public partial class LoginPage : LoginPageXaml
    {
        public LoginPage()
        {
            // Hides the navigation bar for this page when it is hosted in a NavigationPage. It is
            // set before the UI is built.
            NavigationPage.SetHasNavigationBar(this, false);
            Initialize();

        }

        /// <summary>
        /// `InitializeComponent` must run first because the named XAML elements used below are null
        /// until it has built them.
        /// </summary>
        protected override void Initialize()
        {
            InitializeComponent();

            // Shifts the username and password icons vertically by platform. Other platforms keep
            // the padding defined in XAML.
            if (Device.RuntimePlatform == Device.Android)
            {
                userIconView.Padding = new Thickness(0, -15, 0, 0);
                passIconView.Padding = new Thickness(0, -15, 0, 0);
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                userIconView.Padding = new Thickness(0, 5, 0, 0);
                passIconView.Padding = new Thickness(0, 5, 0, 0);
            }

            // The return key on the username field moves focus to the password field, but only
            // when a username has been typed. An empty field keeps focus.
            entryUsername.Completed += (sender, e) =>
            {
                if (!string.IsNullOrEmpty(entryUsername.Text))
                {
                    entryPassword.Focus();
                }
            };

            // The return key on the password field submits the form, the same way the sign-in
            // button does.
            entryPassword.Completed += (sender, e) =>
            {
                ValidateUser();
            };

            // A press animation shrinks the button to 95% over 50 ms and restores it over another
            // 50 ms, so validation starts about 100 ms after the tap. `ValidateUser` is async void
            // and is not awaited here.
            btnAuthenticate.Clicked += async (sender, e) =>
            {
                await btnAuthenticate.ScaleTo(.95, 50, Easing.CubicOut);
                await btnAuthenticate.ScaleTo(1, 50, Easing.CubicIn);

                ValidateUser();
            };

            btnForgotPassword.Clicked += async (sender, e) =>
            {
                await btnForgotPassword.ScaleTo(.95, 50, Easing.CubicOut);
                await btnForgotPassword.ScaleTo(1, 50, Easing.CubicIn);

                await Navigation.PushAsync(new ForgotPasswordPage());
            };

            btnSignup.Clicked += async (sender, e) =>
            {
                await btnSignup.ScaleTo(.95, 50, Easing.CubicOut);
                await btnSignup.ScaleTo(1, 50, Easing.CubicIn);

                await Navigation.PushAsync(new SignUpPage());
            };

            btnQuickPay.Clicked += async (sender, e) =>
            {
                await btnQuickPay.ScaleTo(.95, 50, Easing.CubicOut);
                await btnQuickPay.ScaleTo(1, 50, Easing.CubicIn);

                await Navigation.PushAsync(new QuickPay());
            };

            // Tells the user the previous session expired when the app has flagged it. The flag is
            // only read here, not cleared.
            if (App.HasSessionExpired)
            {
                Utils.ShowToast(ToastNotificationType.Info, Resx.AppResources.SessionExpiredText, Constants.ToastTimeSpan);
            }
        }

        /// <summary>
        /// Runs each time the page appears, so every change below must be safe to apply more than
        /// once.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.Idiom == TargetIdiom.Tablet)
            {
                // Only tablets are switched to a vertical action stack. Other idioms keep the
                // orientation set in XAML.
                actionsStack.Orientation = StackOrientation.Vertical;
            }

            if (ViewModel.LayoutDirection == "RTL")
            {
                // Clearing first keeps repeated appearances from piling up extra columns. The grid
                // is rebuilt with a star-width column 0 for the entries and messages and a fixed
                // 35-unit column 1 for the success/error icons.
                loginGrid.ColumnDefinitions.Clear();
                loginGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                loginGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });

                Grid.SetColumn(entryUsername, 0);
                Grid.SetColumn(userSuccessErrorIcon, 1);
                userSuccessErrorIcon.HorizontalTextAlignment = TextAlignment.End;
                userSuccessErrorIcon.VerticalTextAlignment = TextAlignment.Center;

                Grid.SetColumn(entryPassword, 0);
                Grid.SetColumn(passwordSuccessErrorIcon, 1);
                passwordSuccessErrorIcon.HorizontalTextAlignment = TextAlignment.End;
                passwordSuccessErrorIcon.VerticalTextAlignment = TextAlignment.Center;

                Grid.SetColumn(lblUsernameMsg, 0);
                lblUsernameMsg.HorizontalOptions = LayoutOptions.End;

                Grid.SetColumn(lblPassMsg, 0);
                lblPassMsg.HorizontalOptions = LayoutOptions.End;
            }
        }

        /// <summary>
        /// Async void override, so every exception must be caught inside. The configuration is
        /// requested through `App.ExecuteIfConnected`. `ShowLayout` runs after that awaited call
        /// whether or not the fetch succeeded, so the form always fades in.
        /// </summary>
        protected async override void OnLoaded()
        {
            try
            {
                base.OnLoaded();

                await App.ExecuteIfConnected(async () =>
                {
                    // Defers the error toast until the `finally` block has hidden the indicator.
                    bool showAlert = false;

                    try
                    {
                        // IsBusy guards against overlapping work; if a sign-in is already running,
                        // the configuration is not fetched.
                        if (!ViewModel.IsBusy)
                        {
                            ViewModel.IsBusy = true;
                            ViewModel.IndicatorMsg = Resx.AppResources.LoadingIndicator;

                            layoutActivityIndicator.IsVisible = true;
                            await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);

                            // The `as` cast stores null when the response is not an
                            // `UnauthenticatedConfiguration`. `OnTermsTapped` copes with that
                            // through its null-conditional check.
                            App.MobileConfiguration.Unauthenticated =
                                await App.CallMobileApiUnauthenticatedAsync<Message>(App.MobileApi.BeginGetUnauthenticatedConfiguration,
                                                                                     App.MobileApi.EndGetUnauthenticatedConfiguration) as UnauthenticatedConfiguration;
                        }
                    }
                    catch (Exception ex)
                    {
                        showAlert = true;
                        Utils.LogError(ex, GetType().Name, "Error in LoginPage OnLoaded");
                    }
                    finally
                    {
                        // Runs on both success and failure, so the indicator is always hidden and
                        // `IsBusy` cleared before any error toast appears.
                        await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                        layoutActivityIndicator.IsVisible = false;
                        ViewModel.IsBusy = false;

                        if (showAlert)
                        {
                            Utils.ShowToast(ToastNotificationType.Error, Resx.AppResources.ExceptionDesc, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                        }
                    }
                });

                ShowLayout();
            }
            catch (Exception ex)
            {
                Utils.LogError(ex, GetType().Name, " Error in Login OnLoaded");
            }
        }

        /// <summary>
        /// Async void, called from the password entry and the sign-in button. Both fields must be
        /// non-empty, or only a required-fields toast is shown. A result with a token means
        /// success: credentials and claims are stored, the app's post-login step runs, and
        /// navigation follows. Without a token the password is cleared and any server message is
        /// shown.
        /// </summary>
        protected async void ValidateUser()
        {
            try
            {
                if (!string.IsNullOrEmpty(entryUsername.Text) && !string.IsNullOrEmpty(entryPassword.Text))
                {
                    await App.ExecuteIfConnected(async () =>
                    {
                        bool showAlert = false;

                        // Drops a second submit, for example a return key pressed while the
                        // button's request is still running, so only one authentication call is in
                        // flight.
                        if (ViewModel.IsBusy) return;
                        try
                        {
                            if (!ViewModel.IsBusy)
                            {
                                ViewModel.IsBusy = true;
                                ViewModel.IndicatorMsg = Resx.AppResources.ValidatingCredentialsIndicator;

                                layoutActivityIndicator.IsVisible = true;
                                await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);

                                // Request fields sent to the authenticate call: the typed login
                                // and password plus device, platform, idiom and app-version
                                // details. Each key is a distinct literal, so `Add` cannot meet a
                                // duplicate.
                                var obj = new Dictionary<string, string>();
                                obj.Add("OSSLogin", entryUsername.Text);
                                obj.Add("Password", entryPassword.Text);
                                obj.Add("DeviceID", Settings.DeviceReference);
                                obj.Add("DeviceModel", CrossDeviceInfo.Current.Model);
                                obj.Add("DeviceVersion", CrossDeviceInfo.Current.Version);
                                obj.Add("DevicePlatform", CrossDeviceInfo.Current.Platform.ToString());
                                obj.Add("DeviceIdiom", Device.Idiom.ToString());
                                obj.Add("AppVersion", DependencyService.Get<IInfoService>().AppVersion);

                                // The `as` cast turns any response that is not a
                                // `TokenProviderResponse` into null. The null-conditional checks
                                // below then treat it as a failed login.
                                var authenticationResult =
                                    await App.CallMobileApiUnauthenticatedAsync<Message>(App.MobileApi.BeginAuthenticateUser,
                                                                                         App.MobileApi.EndAuthenticateUser,
                                                                                         obj) as TokenProviderResponse;

                                // A non-null token is the only success test. Credentials and
                                // claims are stored before `OnSuccessfulLogin` is awaited, and
                                // `CurrentUser` is checked only afterwards.
                                if (authenticationResult?.Token != null)
                                {
                                    App.StoreService.SaveCredentials(entryUsername.Text, authenticationResult.Token);
                                    App.CurrentTokenClaims = authenticationResult.Claims;

                                    await App.Current.OnSuccessfulLogin();

                                    // A token without a resulting current user shows the generic
                                    // error toast. The credentials saved above are left as they
                                    // are.
                                    if (App.CurrentUser != null)
                                    {
                                        // When the app version is not valid, nothing further
                                        // happens in this method. The form stays visible and
                                        // `finally` clears the busy state.
                                        if (App.Current.ValidAppVersion())
                                        {
                                            // Not awaited, so the fade-out runs while `MainPage`
                                            // is being replaced.
                                            HideLayout();
                                            ViewModel.IndicatorMsg = Resx.AppResources.LoadingIndicator;

                                            // `IsFirstLogin` is nullable, and null counts as
                                            // not-first, which sends the user to account-based
                                            // routing.
                                            if (authenticationResult.IsFirstLogin.GetValueOrDefault())
                                            {
                                                // Yes opens PIN creation and No opens the
                                                // walkthrough.
                                                if (await DisplayAlert(Resx.AppResources.UsePINText, Resx.AppResources.UsePINDesc, Resx.AppResources.YesText, Resx.AppResources.NoText))
                                                {
                                                    App.Current.MainPage = new PINNumberPage(PinViewType.CREATE, false);
                                                }
                                                else
                                                {
                                                    App.Current.MainPage = new WalkThroughPage();
                                                }
                                            }
                                            else
                                            {
                                                // Exactly one account goes straight to the root
                                                // page. Any other count, zero included, opens the
                                                // account list.
                                                if (App.CustomerAccounts.AccountsList.Count == 1)
                                                {
                                                    App.Current.MainPage = new RootPage();
                                                }
                                                else
                                                {
                                                    App.Current.MainPage = new CustomerAccountListPage();
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Utils.ShowToast(ToastNotificationType.Error, Resx.AppResources.ExceptionDesc, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                                    }
                                }
                                else
                                {
                                    // The password is cleared so it must be retyped while the
                                    // username is kept. With no error message in the response, no
                                    // toast is shown.
                                    entryPassword.Text = string.Empty;

                                    if (!string.IsNullOrEmpty(authenticationResult?.ErrorMessage))
                                    {
                                        Utils.ShowToast(ToastNotificationType.Error, authenticationResult.ErrorMessage, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // `ShowLayout` brings the form back in case `HideLayout` had already
                            // faded it out before the exception.
                            showAlert = true;
                            Utils.LogError(ex, GetType().Name, "Error in LoginPage ValidateUser " + entryUsername.Text);
                            ShowLayout();
                        }
                        finally
                        {
                            await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                            layoutActivityIndicator.IsVisible = false;
                            ViewModel.IsBusy = false;

                            if (showAlert)
                            {
                                Utils.ShowToast(ToastNotificationType.Error, Resx.AppResources.ExceptionDesc, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                            }
                        }
                    });
                }
                else
                {
                    // Shown when either field is empty. No network call is made.
                    Utils.ShowToast(ToastNotificationType.Error, Resx.AppResources.RequiredFieldsDesc, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                }
            }
            catch (Exception ex)
            {
                Utils.LogError(ex, GetType().Name, " Error in ValidateUser");
            }
        }

        /// <summary>
        /// Reveals four sections one after another, each scaling and fading in parallel, so the
        /// whole reveal takes about four times `Constants.AnimationSpeed`. Callers do not wait for
        /// it.
        /// </summary>
        async void ShowLayout()
        {
            await Task.WhenAll(logoStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn), logoStack.FadeTo(1, Constants.AnimationSpeed, Easing.SinIn));
            await Task.WhenAll(loginFormStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn), loginFormStack.FadeTo(1, Constants.AnimationSpeed, Easing.SinIn));
            await Task.WhenAll(actionsView.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn), actionsView.FadeTo(1, Constants.AnimationSpeed, Easing.SinIn));
            await Task.WhenAll(termsStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn), termsStack.FadeTo(1, Constants.AnimationSpeed, Easing.SinIn));
        }

        /// <summary>
        /// Fades the same four sections out in sequence, leaving their scale unchanged, so a later
        /// `ShowLayout` can bring them back.
        /// </summary>
        async void HideLayout()
        {
            await logoStack.FadeTo(0, Constants.AnimationSpeed, Easing.SinIn);
            await loginFormStack.FadeTo(0, Constants.AnimationSpeed, Easing.SinIn);
            await actionsView.FadeTo(0, Constants.AnimationSpeed, Easing.SinIn);
            await termsStack.FadeTo(0, Constants.AnimationSpeed, Easing.SinIn);
        }

        void OnTermsTapped(object sender, EventArgs args)
        {
            // Opens the terms page only once a configuration with a non-empty URL has been loaded.
            // Otherwise the tap does nothing.
            if (!string.IsNullOrEmpty(App.MobileConfiguration.Unauthenticated?.TermsUrl))
            {
                Device.OpenUri(new Uri(App.MobileConfiguration.Unauthenticated.TermsUrl));
            }
        }
    }
}
