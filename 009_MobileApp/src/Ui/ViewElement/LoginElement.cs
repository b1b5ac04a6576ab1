/*
 * Shows a login form that switches between three stacked views: a loading indicator, the login
 * form, and a logged-in panel with a logout button. The constructor builds all three hidden, and
 * RefreshLayout then shows one of them depending on Settings.IsLoggedIn. Email and password login
 * runs through LoginButtonClicked. It stores the returned account in Settings, registers for push
 * notifications, and then either reloads the main page or pops the current page, depending on
 * noReloadOfContent. Facebook, Google and registration buttons, as well as email login, first pass
 * through AreGeneralConditionsAccepted, which only checks anything when a general conditions link
 * is configured.
 */
using WelvaVan.DataObjects.Account;
using WelvaVan.DataObjects.Enums;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Pages;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileApp.Ui.ViewElement
{
    /// <summary>
    /// Login form
    /// </summary>
    public class LoginElement : ContentView
    {
        private readonly IViewElementParent parent;
        private readonly DataContentPageElement element;

        /// <summary>
        /// When true, a successful login pops the current page instead of resetting the content
        /// version and reloading the main page; the value is also passed on to the external login
        /// and registration pages.
        /// </summary>
        private readonly bool noReloadOfContent;
        /// <summary>
        /// True only when element.GeneralConditionsLink is non-empty; in that case the checkbox and
        /// the link to the conditions are built, and AreGeneralConditionsAccepted enforces them.
        /// </summary>
        private readonly bool checkGeneralConditions;

        /// <summary>
        /// At most one of these three containers is visible at a time; the loading container is
        /// shown only while a login or logout is in progress.
        /// </summary>
        private View loadingContainer;
        private View loginContainer;
        private View loggedContainer;
        private LabelViewDefault errorLabel;

        private Entry userEmailEntry;
        private Entry userPasswordEntry;

        /// <summary>
        /// Assigned only when checkGeneralConditions is true, so every read of it is guarded by
        /// that flag.
        /// </summary>
        private CheckBox generalConditionsAccepted;

        /// <param name="noReloadOfContent">If true, we don't reload ContentMainPage after login</param>
        public LoginElement(IViewElementParent parent, DataContentPageElement element, bool noReloadOfContent)
        {
            this.parent = parent ?? throw new ArgumentNullException(nameof(parent));
            this.element = element ?? throw new ArgumentNullException(nameof(element));
            this.noReloadOfContent = noReloadOfContent;
            // This must be set before BuildLayout, because BuildLoginContainer reads the flag to
            // decide whether to create the checkbox.
            checkGeneralConditions = !string.IsNullOrEmpty(element.GeneralConditionsLink);

            BuildLayout();
        }

        private void BuildLayout()
        {
            // DesignStylePageSafe supplies the colours and padding shared by this element and
            // every child view built below.
            var designStylePage = element.DesignStylePageSafe();

            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Start;
            WidthRequest = parent.MaximalWidth();
            BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.Background.BackgroundColor);
            Padding = designStylePage.PaddingPlatform;

            loadingContainer = BuildLoadingContainer(designStylePage);
            loginContainer = BuildLoginContainer(designStylePage);
            loggedContainer = BuildLoggedContainer(designStylePage);

            // We need to wrap additional containers in layout 
            var layout = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            // The containers are hidden first so that RefreshLayout alone decides which one
            // appears, both here and after each failed login.
            loadingContainer.IsVisible = false;
            loginContainer.IsVisible = false;
            loggedContainer.IsVisible = false;

            layout.Children.Add(loadingContainer);
            layout.Children.Add(loginContainer);
            layout.Children.Add(loggedContainer);

            Content = layout;

            // The initial view depends on whether an account is already stored in Settings, for
            // example when this element is built after a previous login.
            RefreshLayout();
        }

        private View BuildLoadingContainer(DesignStylePage designStylePage)
        {
            return new StackLayoutDefault()
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new ActivityIndicator
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        IsRunning = true
                    },
                    new LabelViewDefault(designStylePage)
                    {
                        VerticalOptions = LayoutOptions.Center,
                        Label = { Text = GlobalResources.Loading }
                    }
                }
            };
        }

        /// <summary>
        /// The form is built in this order: external provider buttons, an "or" separator, the error
        /// label, the email and password entries, the forgot-password link, the optional conditions
        /// checkbox and link, the login button and the optional registration link.
        /// </summary>
        private View BuildLoginContainer(DesignStylePage designStylePage)
        {
            var atLeastOneExternalLogin = false;
            var entryViews = new List<Entry>();

            // This stack starts hidden and only appears when RefreshLayout finds no logged-in
            // account.
            var parentStack = new StackLayoutDefault() //Need wrapping container because of margin insets in ButtonViewDefault
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Spacing = UiHelper.DeviceOnPlatform(10, 0, 0),
                IsVisible = false
            };

            if (element.FacebookLoginEnabled)
            {
                atLeastOneExternalLogin = true;
                var fbLoginButton = new ButtonViewDefault(designStylePage) { HorizontalOptions = LayoutOptions.FillAndExpand };
                fbLoginButton.Button.BackgroundColor = DesignStyleHelper.ConvertFromHex("#3b5998");
                fbLoginButton.Button.TextColor = DesignStyleHelper.ConvertFromHex("#ffffff");
                fbLoginButton.Button.Text = GlobalResources.LoginWithFacebook;
                // The provider page opens only after the conditions check passes;
                // noReloadOfContent is passed on so that the page can decide what to do after
                // login.
                fbLoginButton.Button.Command = new Command(async () =>
                {
                    if (!await AreGeneralConditionsAccepted())
                    {
                        return;
                    }

                    await NavigationState.NavigationPage.PushAsync(new ExternalProviderLoginPage(ExternalLoginProvider.Facebook, noReloadOfContent, PageAnimationType.Default));
                });
                parentStack.Children.Add(fbLoginButton);
            }

            if (element.GoogleLoginEnabled)
            {
                atLeastOneExternalLogin = true;
                ButtonViewDefault googleLoginButton = new ButtonViewDefault(designStylePage) { HorizontalOptions = LayoutOptions.FillAndExpand };
                googleLoginButton.Button.BackgroundColor = DesignStyleHelper.ConvertFromHex("#d62d20");
                googleLoginButton.Button.TextColor = DesignStyleHelper.ConvertFromHex("#ffffff");
                googleLoginButton.Button.Text = GlobalResources.LoginWithGoogle;
                googleLoginButton.Button.Command = new Command(async () =>
                {
                    if (!await AreGeneralConditionsAccepted())
                    {
                        return;
                    }

                    await NavigationState.NavigationPage.PushAsync(new ExternalProviderLoginPage(ExternalLoginProvider.Google, noReloadOfContent, PageAnimationType.Default));
                });
                parentStack.Children.Add(googleLoginButton);
            }

            // The separator is added only when at least one provider button was added above it, so
            // a form with only email login has no dangling "or".
            if (atLeastOneExternalLogin)
            {
                var orLabel = new LabelViewDefault(designStylePage)
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Padding = 10,
                    Label = 
                    { 
                        FontAttributes = FontAttributes.Bold,
                        Text = GlobalResources.Login_Or
                    }
                };

                parentStack.Children.Add(orLabel);
            }

            // This label stays hidden until a login response carries errors or comes back null.
            // LoginButtonClicked clears and hides it at the start of each attempt.
            errorLabel = new LabelViewDefault(designStylePage)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Label =
                {
                    TextColor = Color.Red
                }
            };

            var emailEntryView = new EntryViewDefault(designStylePage)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Entry =
                {
                    BackgroundColor = Color.White,
                    Keyboard = Keyboard.Email,
                    Placeholder = GlobalResources.Form_EmailPlaceholder
                }
            };
            userEmailEntry = emailEntryView.Entry;
            // The entries are collected in display order (email, then password) for
            // ImplementNextFocus below.
            entryViews.Add(emailEntryView.Entry);

            var passwordEntryView = new EntryViewDefault(designStylePage)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Entry =
                {
                    BackgroundColor = Color.White,
                    IsPassword = true,
                    Placeholder = GlobalResources.Password
                }
            };
            userPasswordEntry = passwordEntryView.Entry;
            entryViews.Add(passwordEntryView.Entry);

            var forgotPassword = new LabelViewDefault(designStylePage)
            {
                HorizontalOptions = LayoutOptions.End,
                Label = { Text = GlobalResources.ForgotPassword }
            };
            // Unlike the other entry points, the forgot-password link does not require the general
            // conditions to be accepted.
            var forgotPasswordTapGestureRecognizer = new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    await Navigation.PushAsync(new ForgotPasswordPage(element, PageAnimationType.Default));
                })
            };
            forgotPassword.GestureRecognizers.Add(forgotPasswordTapGestureRecognizer);

            parentStack.Children.Add(errorLabel);
            parentStack.Children.Add(emailEntryView);
            parentStack.Children.Add(passwordEntryView);
            parentStack.Children.Add(forgotPassword);


            // The checkbox starts unchecked on every build, so the user must tick it again each
            // time this element is created.
            if (checkGeneralConditions)
            {
                StackLayoutDefault generalConditionsLayoutOptions = new StackLayoutDefault
                {
                    Padding =  new Thickness(0, 20, 0, 0),
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                generalConditionsAccepted = new CheckBox() { IsChecked = false };

                var acceptGeneralConditionsLabelView = new LabelViewDefault(designStylePage)
                {
                    Padding = new Thickness(0, 0, 0, 10),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Label = { Text = GlobalResources.AcceptCG }
                };

                generalConditionsLayoutOptions.Children.Add(acceptGeneralConditionsLabelView);

                generalConditionsLayoutOptions.Children.Add(generalConditionsAccepted);

                parentStack.Children.Add(generalConditionsLayoutOptions);

                var seeGeneralConditionsLabelView = new LabelViewDefault(designStylePage)
                {
                    Padding = new Thickness(0, 0, 0, 20),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Label = { Text = GlobalResources.SeeCG, FontAttributes = FontAttributes.Italic }
                };

                // The tap handler reads GeneralConditionsLink, which is non-empty here because
                // this block runs only when checkGeneralConditions is true.
                seeGeneralConditionsLabelView.GestureRecognizers.Add(SeeGeneralConditions());

                parentStack.Children.Add(seeGeneralConditionsLabelView);
            }

            var loginButtonView = new ButtonViewDefault(designStylePage)
            {
                HorizontalOptions = LayoutOptions.Fill,
                Button = { Text = GlobalResources.Login }
            };
            // The command awaits the async handler; an exception it throws brings the form back and
            // is shown in an alert.
            loginButtonView.Button.Command = new Command(async () =>
            {
                // Exceptions from the login call, the JSON parsing or push registration end up
                // here. RefreshLayout replaces the loading view with the form, or with the
                // logged-in panel if Settings.Account was already stored before the failure.
                try
                {
                    await LoginButtonClicked(this, null);
                }
                catch (Exception ex)
                {
                    RefreshLayout();
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, ex.Message, GlobalResources.Ok);
                }
            });
            parentStack.Children.Add(loginButtonView);

            if (element.UserRegistrationEnabled)
            {
                var registerLayout = new StackLayoutDefault() { HorizontalOptions = LayoutOptions.Center, Orientation = StackOrientation.Horizontal };
                var noAccountInfoLabel = new LabelViewDefault(designStylePage)
                {
                    HorizontalOptions = LayoutOptions.End,
                    Label = { Text = GlobalResources.Login_NoAccountInfo }
                };
                var registerLabel = new LabelViewDefault(designStylePage)
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Label =
                    {
                        FontAttributes = FontAttributes.Bold,
                        Text = GlobalResources.Login_Register
                    }
                };

                var registerTapGestureRecognizer = new TapGestureRecognizer
                {
                    Command = new Command(async () =>
                    {
                        // Registration is gated by the same conditions check as the external login
                        // buttons and the login button.
                        if (!await AreGeneralConditionsAccepted())
                        {
                            return;
                        }

                        await Navigation.PushAsync(new RegistrationPage(element, PageAnimationType.Default, noReloadOfContent));
                    })
                };
                registerLabel.GestureRecognizers.Add(registerTapGestureRecognizer);

                registerLayout.Children.Add(noAccountInfoLabel);
                registerLayout.Children.Add(registerLabel);

                parentStack.Children.Add(registerLayout);
            }

            // The entry list and the login button are passed together, with the button as the
            // element after the last entry.
            UiHelper.ImplementNextFocus(entryViews, loginButtonView.Button);

            return parentStack;
        }

        /// <summary>
        /// A link ending in ".pdf", compared case-insensitively, opens in an in-app PDF page. Any
        /// other link is parsed as a Uri and opened externally.
        /// </summary>
        private TapGestureRecognizer SeeGeneralConditions()
        {
            return new TapGestureRecognizer { Command = new Command(() =>
             {
                 var uri = element.GeneralConditionsLink;

                 // For example, "Terms.PDF" matches after ToLower and never reaches the Uri
                 // parsing below.
                 if (uri.ToLower().EndsWith(".pdf"))
                 {
                     NavigationState.NavigationPage.Navigation.PushAsync(TelmerixHelper.BuildPDFPage(0, "CGU", uri));
                     return;
                 }

                 // The Uri constructor throws on malformed text, and anything thrown by OpenUri is
                 // caught here as well; in both cases the user sees an alert instead of a crash.
                 try
                 {
                     TelmerixHelper.OpenUri(new Uri(uri));
                 }
                 catch (Exception)
                 {
                     NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
                 }
             }), NumberOfTapsRequired = 1};
        }
        
        private View BuildLoggedContainer(DesignStylePage designStylePage)
        {
            //Need wrapping container because of margin insets in ButtonViewDefault
            var stack = new StackLayoutDefault { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start, IsVisible = false };

            var loggedMessage = new LabelViewDefault(designStylePage)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Label =
                {
                    Text = $"{GlobalResources.Login_LoggedInMessage} ({Settings.Account?.Email}) {Settings.Account?.LoginProvider}" 
                }
            };

            var logoutButtonView = new ButtonViewDefault(designStylePage)
            {
                HorizontalOptions = LayoutOptions.Fill,
                Button = { Text = GlobalResources.Logout }
            };
            // The logout button uses the Clicked event rather than a Command, so its async void
            // handler cannot be awaited by the caller.
            logoutButtonView.Button.Clicked += LogoutButtonClicked;

            stack.Children.Add(loggedMessage);
            stack.Children.Add(logoutButtonView);

            return stack;
        }

        private void RefreshLayout()
        {
            // An active login or logout is not considered here: the choice depends only on whether
            // Settings holds a logged-in account.
            if (!Settings.IsLoggedIn)
            {
                loadingContainer.IsVisible = false;
                loggedContainer.IsVisible = false;
                loginContainer.IsVisible = true;
            }
            else
            {
                loadingContainer.IsVisible = false;
                loginContainer.IsVisible = false;
                loggedContainer.IsVisible = true;
            }
        }

        /// <summary>
        /// Errors flow back in three ways: empty fields and unaccepted conditions produce alerts
        /// with the form left in place; a null or error-carrying response fills errorLabel and
        /// restores the form; anything thrown propagates to the button command's catch.
        /// </summary>
        private async Task LoginButtonClicked(object sender, EventArgs e)
        {
            // The error text is reset here because the error loop below appends to it; without the
            // reset, messages from earlier attempts would accumulate.
            errorLabel.Label.Text = string.Empty;
            errorLabel.IsVisible = false;

            // This check happens before the loading view appears, so the form stays visible while
            // the alert is shown.
            if (string.IsNullOrEmpty(userEmailEntry.Text) || string.IsNullOrEmpty(userPasswordEntry.Text))
            {
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.Form_FillRequiredFields, GlobalResources.Ok);
                return;
            }

            if (!await AreGeneralConditionsAccepted())
            {
                return;
            }

            // From here until a return or an exception, the user sees only the loading indicator.
            loginContainer.IsVisible = false;
            loggedContainer.IsVisible = false;
            loadingContainer.IsVisible = true;

            // The typed email is captured here and stored in the account later, so the stored
            // email is the one entered, not one taken from the response.
            var email = userEmailEntry.Text;

            using (var client = new WelvaVanClient())
            {
                var request = new LoginRequest
                {
                    DeviceId = UiHelper.DeviceId,
                    Email = email,
                    Password = userPasswordEntry.Text
                };

                // FillCommonPropertiesInRequest is called after the request-specific fields are
                // set, to add the shared properties expected by the API.
                ExternalApi.FillCommonPropertiesInRequest(request);

                var response = await client.Login(request);

                if (response == null)
                {
                    // A null response gets a single generic message, and RefreshLayout brings back
                    // the form with the label visible.
                    errorLabel.Label.Text = GlobalResources.GeneralError;
                    RefreshLayout();
                    errorLabel.IsVisible = true;
                    return;
                }

                if (response?.Errors?.Count > 0)
                {
                    // Each server error becomes its own line; for example, the errors "Bad email"
                    // and "Locked" produce "Bad email\nLocked\n".
                    foreach (var error in response.Errors)
                    {
                        errorLabel.Label.Text += error.Message + "\n";
                    }
                    RefreshLayout();
                    errorLabel.IsVisible = true;
                    return;
                }

                // Preferences arrive as a JSON string. A null or empty string gives null
                // preferences rather than a deserialization attempt.
                var preferences = string.IsNullOrEmpty(response.Preferences) ? null : JsonConvert.DeserializeObject<AccountPreferences>(response.Preferences);

                // Storing the account is what makes Settings.IsLoggedIn true, so any later
                // RefreshLayout, including the one in the exception handler, shows the logged-in
                // panel.
                Settings.Account = new Account
                {
                    Email = email,
                    Token = response.Token,
                    Roles = response.Roles,
                    Preferences = preferences,
                    Phone = response.Phone
                };
            }

            using (var pushApiClient = new PushApiClient())
            {
                await pushApiClient.Initialize();
                // Pending notification categories are sent if present; otherwise an empty string
                // is sent instead of null.
                var registerResult = await pushApiClient.Register(null, null, Settings.NotificationCategories != null ? Settings.NotificationCategories : string.Empty );
                if (registerResult != null && registerResult.IsSuccess)
                {
                    // If we successfully send information about push tokens, we don't want
                    // to send it again next time
                    Settings.NotificationCategories = null;
                }
            }

            // If content reloading is allowed, the stored content version is cleared before the
            // main page is reloaded. Otherwise the page hosting this form is simply popped.
            if (!noReloadOfContent)
            {
                Settings.DataContentVersion = null;

                // The reload is dispatched to the main thread because it replaces the
                // application's UI.
                Device.BeginInvokeOnMainThread(() =>
                {
                    var app = (App)Application.Current;
                    // We need this asked before we reload main content page, because we get new content immediatelly
                    app.ShowNotificationParameters = LogicState.CurrentDataContent.NotificationCategories.Any();
                    app.ReloadMainPage();
                });
            }
            else
            {
                // PopAsync is not awaited here, so LoginButtonClicked returns before the page is
                // removed.
                Device.BeginInvokeOnMainThread(() => { NavigationState.NavigationPage.PopAsync(); });
            }
        }

        /// <summary>
        /// After the user confirms, the loading view is shown and LogicHelper.LogoutUser runs;
        /// nothing here switches the view back afterwards. Declining the alert leaves the logged-in
        /// panel unchanged.
        /// </summary>
        private async void LogoutButtonClicked(object sender, EventArgs e)
        {
            var confirm = await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GlobalConfirm, GlobalResources.LogoutConfirm, GlobalResources.Yes, GlobalResources.No);
            if (confirm)
            {
                loginContainer.IsVisible = false;
                loggedContainer.IsVisible = false;
                loadingContainer.IsVisible = true;
                await LogicHelper.LogoutUser();
            }
        }

        /// <summary>
        /// Returns true at once when no conditions link is configured. Otherwise an unticked
        /// checkbox shows an alert and returns false, which makes every caller stop before it
        /// navigates or logs in.
        /// </summary>
        private async Task<bool> AreGeneralConditionsAccepted()
        {
            if (!checkGeneralConditions)
            {
                return true;
            }

            // generalConditionsAccepted is non-null here because BuildLoginContainer creates it
            // whenever checkGeneralConditions is true.
            if (!generalConditionsAccepted.IsChecked)
            {
                await NavigationState.NavigationPage.DisplayAlert(null, GlobalResources.AskConfirmCG, GlobalResources.Ok);
                return false;
            }

            return true;
        }
    }
}
