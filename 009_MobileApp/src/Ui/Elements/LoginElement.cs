/*
 * Builds the login block of a content page, which shows one of three panels: a loading indicator,
 * a login form, or a logged-in message with a logout button. The constructor creates all three
 * panels and then picks the visible one from Settings.IsLoggedIn through RefreshLayout. Pressing
 * login validates the fields and the optional general-conditions checkbox, calls the account API,
 * stores the returned account in Settings and registers for push notifications. It then either
 * reloads the main page or pops the current page, depending on the flag passed to the constructor.
 */
using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Account;
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Logic.Helpers;
using MobileApp.Logic.Services;
using MobileApp.Translations;
using MobileApp.Ui.Controls;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.Pages;
using Newtonsoft.Json;

namespace MobileApp.Ui.Elements
{
    public class LoginElement : ContentView
    {
        #region Private properties
        /// <summary>
        /// Source of the width limit that is applied to this view when the layout is built.
        /// </summary>
        IViewElementParent parent;
        /// <summary>
        /// Page element whose design style, general-conditions link and registration flag shape the
        /// form; it is also handed on to the forgot-password and registration pages.
        /// </summary>
        DataContentPageElement element;

        /// <summary>
        /// The three panels share one grid, and RefreshLayout and the click handlers toggle their
        /// IsVisible so that exactly one of them is shown at a time.
        /// </summary>
        View loadingContainer;
        View loginContainer;
        View loggedContainer;

        LabelDefault errorLabel;
        Entry userEmailEntry;
        Entry userPasswordEntry;

        /// <summary>
        /// Created only when checkGeneralConditions is true, so it stays null otherwise;
        /// AreGeneralConditionsAccepted returns before reading it in that case.
        /// </summary>
        CheckBoxAdapter generalConditionsAccepted;

        /// <summary>
        /// When true, a successful login pops the current page instead of clearing the content
        /// version and reloading the main page; the flag is also passed on to the registration
        /// page.
        /// </summary>
        bool noReloadOfContent;
        /// <summary>
        /// True only when the element has a non-empty general-conditions link; it controls both
        /// whether the checkbox rows are built and whether acceptance is required.
        /// </summary>
        bool checkGeneralConditions;

        /// <summary>
        /// Navigation stack used to push the forgot-password, registration and PDF pages and to pop
        /// this page after login; unlike parent and element, it is not checked for null.
        /// </summary>
        INavigation navigationLocal;
        #endregion

        #region Constructor
        public LoginElement(INavigation navigation, IViewElementParent parent, DataContentPageElement element, bool noReloadOfContent = false)
        {
            this.parent = parent ?? throw new ArgumentNullException(nameof(parent));
            this.element = element ?? throw new ArgumentNullException(nameof(element));
            this.navigationLocal = navigation;

            this.noReloadOfContent = noReloadOfContent;
            // Computed before BuildLayout runs, because BuildLoginContainer reads it to decide
            // whether to add the checkbox rows.
            this.checkGeneralConditions = !string.IsNullOrEmpty(this.element.GeneralConditionsLink);

            BuildLayout();
        }

        private void BuildLayout()
        {
            var designStyle = this.element.DesignStylePageSafe();

            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Start;
            // Width is fixed to the parent's maximum width rather than measured from the content.
            WidthRequest = parent.MaximalWidth();
            BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.Background.BackgroundColor);
            Padding = designStyle.PaddingPlatform;

            loadingContainer = BuildLoadingContainer(designStyle);
            loginContainer = BuildLoginContainer(designStyle);
            loggedContainer = BuildLoggedContainer(designStyle);

            var mainContainer = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,

                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },

                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                }
            };

            // All panels start hidden so that nothing shows before RefreshLayout makes its choice.
            loadingContainer.IsVisible = false;
            loginContainer.IsVisible = false;
            loggedContainer.IsVisible = false;

            // The panels are added to the grid inside a callback given a delay of 100, not
            // directly here, so the grid may stay empty until that callback runs, even though
            // visibility is already set below.
            UiHelper.BeginInvokeOnMainThreadSafeForceBeginDelay(100, () =>
            {
                // Each panel gets its own Auto-height row (0 = loading, 1 = login, 2 = logged in);
                // hidden panels take no space, so the visible one appears at the top.
                mainContainer.Add(loadingContainer, 0, 0);
                mainContainer.Add(loginContainer, 0, 1);
                mainContainer.Add(loggedContainer, 0, 2);
            });

            Content = mainContainer;
            // The panel is chosen from the login state at construction time.
            RefreshLayout();
        }

        /// <summary>
        /// Static because it reads no instance state; it shows a running spinner above a translated
        /// loading text.
        /// </summary>
        private static Grid BuildLoadingContainer(DesignStylePage designStylePage)
        {
            var innerContainer = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,

                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },

                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                }
            };

            innerContainer.Add(new ActivityIndicator { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Start, IsRunning = true }, 0, 0);
            innerContainer.Add(new LabelDefault(designStylePage) { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Start, Text = GlobalResources.Loading }, 0, 1);

            return innerContainer;
        }

        private VerticalStackLayout BuildLoginContainer(DesignStylePage designStylePage)
        {
            // The entries are collected in form order (email first, then password) so that the
            // next-focus chain can move through them in that order and end on the login button.
            var componentsToRegisterFocus = new List<Entry>();

            var innerContainer = new VerticalStackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Spacing = UiHelper.DeviceOnPlatform(10, 0),
                IsVisible = false
            };

            // Red label, hidden until a failed login fills it; LoginButtonClicked clears it at the
            // start of each attempt.
            this.errorLabel = new LabelDefault(designStylePage)
            {
                HorizontalOptions = LayoutOptions.Fill,
                IsVisible = false,
                TextColor = Colors.Red
            };

            var baseUserEmailEntry = new EntryContainerDefault(designStylePage)
            {
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Colors.White
            };
            baseUserEmailEntry.EntryDefault.Keyboard = Keyboard.Email;
            baseUserEmailEntry.EntryDefault.Placeholder = GlobalResources.Form_EmailPlaceholder;
            // Only the inner entries are kept in fields; their Text is what LoginButtonClicked
            // reads.
            this.userEmailEntry = baseUserEmailEntry.EntryDefault;
            componentsToRegisterFocus.Add(baseUserEmailEntry.EntryDefault);

            var baseUserPasswordEntry = new PassordEntryContainerDefault(designStylePage)
            {
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Colors.White,
                EntryDefault =
                {
                    IsPassword = true
                }
            };
            baseUserPasswordEntry.EntryDefault.Placeholder = GlobalResources.Password;
            this.userPasswordEntry = baseUserPasswordEntry.EntryDefault;
            componentsToRegisterFocus.Add(baseUserPasswordEntry.EntryDefault);

            var forgotPasswordLabel = new LabelDefault(designStylePage) { HorizontalOptions = LayoutOptions.End, Text = GlobalResources.ForgotPassword };
            var forgotPasswordTapGestureRecognizer = new TapGestureRecognizer
            {
                Command = new Command(async () => await navigationLocal.PushAsync(new ForgotPasswordPage(navigationLocal, element)))
            };

            forgotPasswordLabel.GestureRecognizers.Add(forgotPasswordTapGestureRecognizer);

            innerContainer.Children.Add(errorLabel);
            innerContainer.Children.Add(baseUserEmailEntry);
            innerContainer.Children.Add(baseUserPasswordEntry);
            innerContainer.Children.Add(forgotPasswordLabel);

            // The checkbox row and the "see conditions" link are added only when a conditions link
            // exists.
            if (checkGeneralConditions)
            {
                var acceptGeneralConditionsInnerContainer = new Grid
                {
                    Padding = new Thickness(0, 20, 0, 0),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start,

                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                    },

                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                    }
                };

                generalConditionsAccepted = new CheckBoxAdapter
                {
                    IsCheckedInAdapter = false,
                    CheckedColor = DesignStyleHelper.ConvertFromHex(designStylePage.Button.BackgroundColor),
                    UncheckedColor = Colors.LightGray,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 15, 0)
                };

                // Picks a readable tick colour against the checked fill: a dark button colour such
                // as pure black (luminosity 0) gives a white tick, while a light one such as white
                // (luminosity 1) gives a black tick; the cut-off is 0.6.
                generalConditionsAccepted.TickColor = generalConditionsAccepted.CheckedColor.GetLuminosity() < 0.6d ? Colors.White : Colors.Black;

                var acceptGeneralConditionsTextLabel = new LabelDefault(designStylePage)
                {
                    Padding = new Thickness(0, 0, 10, 10),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Text = GlobalResources.AcceptCG
                };

                acceptGeneralConditionsInnerContainer.Add(acceptGeneralConditionsTextLabel, 0, 0);
                acceptGeneralConditionsInnerContainer.Add(generalConditionsAccepted, 1, 0);
                innerContainer.Children.Add(acceptGeneralConditionsInnerContainer);

                var seeGeneralConditionsTextLabel = new LabelDefault(designStylePage)
                {
                    Padding = new Thickness(0, 0, 0, 20),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Text = GlobalResources.SeeCG,
                    FontAttributes = FontAttributes.Italic
                };

                seeGeneralConditionsTextLabel.GestureRecognizers.Add(SeeGeneralConditions());
                innerContainer.Children.Add(seeGeneralConditionsTextLabel);
            }

            var loginButton = new ButtonDefault(designStylePage) { HorizontalOptions = LayoutOptions.Fill, Text = GlobalResources.Login };
            // The command calls the handler with this view as sender and null event args; the
            // handler uses neither.
            loginButton.Command = new Command(async () => await this.LoginButtonClicked(this, null));

            innerContainer.Children.Add(loginButton);

            // The "no account / register" row exists only when the element allows user
            // registration.
            if (element.UserRegistrationEnabled)
            {
                var forgotPasswordInnerContainer = new Grid
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start,

                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },

                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                    }
                };

                var labelNoAccount = new LabelDefault(designStylePage) { HorizontalOptions = LayoutOptions.End, Text = GlobalResources.Login_NoAccountInfo };
                var labelRegister = new LabelDefault(designStylePage) { HorizontalOptions = LayoutOptions.Start, FontAttributes = FontAttributes.Bold, Text = GlobalResources.Login_Register };
                var labelRegisterTapGestureRecognizer = new TapGestureRecognizer
                {
                    Command = new Command(async () =>
                    {
                        // Registration is blocked until the general conditions are ticked, using
                        // the same check as login.
                        if (!await this.AreGeneralConditionsAccepted())
                        {
                            return;
                        }

                        await navigationLocal.PushAsync(new RegistrationPage(navigationLocal, element, this.noReloadOfContent, null));
                    })
                };

                labelRegister.GestureRecognizers.Add(labelRegisterTapGestureRecognizer);

                forgotPasswordInnerContainer.Add(labelNoAccount, 0, 0);
                forgotPasswordInnerContainer.Add(labelRegister, 1, 0);
                innerContainer.Children.Add(forgotPasswordInnerContainer);
            }

            // Links the entries so that finishing one moves focus to the next and the last one
            // leads to the login button.
            UiHelper.ImplementNextFocus(componentsToRegisterFocus, loginButton);

            return innerContainer;
        }

        /// <summary>
        /// Returns a single-tap recognizer that opens the general-conditions link stored on the
        /// element.
        /// </summary>
        private TapGestureRecognizer SeeGeneralConditions()
        {
            return new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    var url = this.element.GeneralConditionsLink;

                    // The extension check ignores case, so a link ending in ".PDF" also opens in
                    // the in-app PDF page, titled "CGU".
                    if (url.ToLower().EndsWith(".pdf"))
                    {
                        await this.navigationLocal.PushAsync(TelmerixHelper.BuildPDFPage(this.navigationLocal, 0, "CGU", url));
                    }
                    else
                    {
                        // Any exception from building or opening the URI, such as a malformed link
                        // string that new Uri rejects, is turned into an invalid-link alert
                        // instead of escaping the command.
                        try
                        {
                            await TelmerixHelper.OpenUri(new Uri(url));
                        }
                        catch (Exception)
                        {
                            await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
                        }
                    }
                }),

                NumberOfTapsRequired = 1
            };
        }

        /// <summary>
        /// <see href="https://learn.microsoft.com/en-us/dotnet/maui/user-interface/controls/selectioninput/button"/>
        /// <see href="https://learn.microsoft.com/en-us/dotnet/maui/user-interface/controls/displayview/label"/>
        /// </summary>
        private VerticalStackLayout BuildLoggedContainer(DesignStylePage designStylePage)
        {
            // Hidden at creation; RefreshLayout decides whether it shows.
            var innerContainer = new VerticalStackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                IsVisible = false
            };

            // The message is built once, when the view is created, from the account stored at that
            // moment; with no account both values are null, and the text reads as the message
            // followed by " () ".
            var loginLoggedInMessageLabel = new LabelDefault(designStylePage)
            {
                HorizontalOptions = LayoutOptions.Fill,
                Text = GlobalResources.Login_LoggedInMessage + " (" + Settings.Account?.Email + ") " + Settings.Account?.LoginProvider
            };

            var loginLogoutButton = new ButtonDefault(designStylePage) { HorizontalOptions = LayoutOptions.Fill, Text = GlobalResources.Logout };
            // Logout uses the Clicked event directly rather than a command, which is why its
            // handler is async void.
            loginLogoutButton.Clicked += LogoutButtonClicked;

            innerContainer.Children.Add(loginLoggedInMessageLabel);
            innerContainer.Children.Add(loginLogoutButton);

            return innerContainer;
        }

        /// <summary>
        /// Switches between only the login and logged-in panels; the loading panel is always hidden
        /// here, which is how error paths take the spinner away.
        /// </summary>
        private void RefreshLayout()
        {
            if (!Settings.IsLoggedIn)
            {
                this.loadingContainer.IsVisible = false;
                this.loggedContainer.IsVisible = false;
                this.loginContainer.IsVisible = true;
            }
            else
            {
                this.loadingContainer.IsVisible = false;
                this.loginContainer.IsVisible = false;
                this.loggedContainer.IsVisible = true;
            }
        }

        private async Task LoginButtonClicked(object sender, EventArgs e)
        {
            // Each attempt starts with an empty, hidden error label so that messages from an
            // earlier attempt are not kept.
            errorLabel.Text = string.Empty;
            errorLabel.IsVisible = false;

            // Both fields are required; an empty or null value in either shows an alert and stops
            // before any network call.
            if (string.IsNullOrEmpty(this.userEmailEntry.Text) || string.IsNullOrEmpty(this.userPasswordEntry.Text))
            {
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.Form_FillRequiredFields, GlobalResources.Ok);
                return;
            }

            if (!await this.AreGeneralConditionsAccepted())
            {
                return;
            }

            // The spinner is shown only after local validation has passed.
            this.loginContainer.IsVisible = false;
            this.loggedContainer.IsVisible = false;
            this.loadingContainer.IsVisible = true;

            var email = this.userEmailEntry.Text;

            using (var client = new WelvaVanClient())
            {
                var loginRequest = new LoginRequest
                {
                    DeviceId = UiHelper.DeviceId,
                    Email = email,
                    Password = this.userPasswordEntry.Text
                };

                // The shared request properties are filled in after the login fields are set and
                // before the request is sent.
                ExternalApi.FillCommonPropertiesInRequest(loginRequest);

                // A null response (an empty reply) shows the general error and brings the form back.
                LoginResponse loginResponse = await client.Login(loginRequest);

                if (loginResponse == null)
                {
                    this.errorLabel.Text = GlobalResources.GeneralError;
                    // RefreshLayout runs before the label is made visible, so it restores a panel
                    // chosen from the current login state; Settings.Account has not been assigned
                    // at this point.
                    RefreshLayout();
                    this.errorLabel.IsVisible = true;

                    return;
                }

                // Each server error is appended on its own line to the text cleared at the start;
                // for example, errors "A" and "B" give "A\nB\n".
                if (loginResponse?.Errors?.Count > 0)
                {
                    foreach (var error in loginResponse.Errors)
                    {
                        this.errorLabel.Text += error.Message + "\n";
                    }

                    RefreshLayout();
                    this.errorLabel.IsVisible = true;

                    return;
                }

                // Preferences arrive as a JSON string and are deserialized only when non-empty;
                // otherwise the account gets null preferences.
                var loginPreferences = string.IsNullOrEmpty(loginResponse.Preferences) ? null : JsonConvert.DeserializeObject<AccountPreferences>(loginResponse.Preferences);
                // The account is stored only on a successful reply, after both the null check and
                // the error check; its email comes from the form entry, not from the response.
                Settings.Account = new Account { Email = email, Token = loginResponse.Token, Roles = loginResponse.Roles, Preferences = loginPreferences, Phone = loginResponse.Phone };
            }

            // Push registration runs after the account is stored, sending any saved notification
            // categories or an empty string when none are saved.
            using (var pushApiClient = new PushApiClient())
            {
                await pushApiClient.Initialize();

                var push = await pushApiClient.Register(options: Settings.NotificationCategories ?? string.Empty);

                // The saved categories are cleared only when registration reports success, so they
                // are still there for a later registration if this one fails.
                if ((push != null) && push.IsSuccess)
                {
                    Settings.NotificationCategories = null;
                }
            }

            if (!noReloadOfContent)
            {
                // Clearing the stored content version before the reload means the main page is
                // rebuilt without relying on the previous version value.
                Settings.DataContentVersion = null;

                // Runs on the main thread; the notification-settings flag is set from the current
                // content's categories before the main page reloads.
                UiHelper.BeginInvokeOnMainThreadSafe(() =>
                {
                    ((App)Application.Current).ShowNotificationParameters = LogicState.CurrentDataContent.NotificationCategories.Length != 0;
                    ((App)Application.Current).ReloadMainPage(false);
                });
            }
            else
            {
                UiHelper.BeginInvokeOnMainThreadSafe(() =>
                {
                    // When reloading is off, the page that hosts this form is popped instead; the
                    // returned task is not awaited.
                    this.navigationLocal.PopAsync();
                });
            }
        }

        private async void LogoutButtonClicked(object sender, EventArgs e)
        {
            // Logout happens only after the user confirms; the spinner then replaces both other
            // panels, and this method does not restore them afterward.
            if (await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GlobalConfirm, GlobalResources.LogoutConfirm, GlobalResources.Yes, GlobalResources.No))
            {
                this.loginContainer.IsVisible = false;
                this.loggedContainer.IsVisible = false;
                this.loadingContainer.IsVisible = true;

                await LogicHelper.LogoutUser();
            }
        }

        /// <summary>
        /// Shows an alert and returns false only when conditions are required and the box is
        /// unticked; in every other case it returns true.
        /// </summary>
        private async Task<bool> AreGeneralConditionsAccepted()
        {
            if (!checkGeneralConditions)
            {
                return true;
            }

            if (!generalConditionsAccepted.IsCheckedInAdapter)
            {
                await NavigationState.NavigationPage.DisplayAlert(null, GlobalResources.AskConfirmCG, GlobalResources.Ok);
                return false;
            }

            return true;
        }
        #endregion
    }
}
