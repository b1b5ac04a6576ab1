/*
 * Two account pages are built here: one creates an account or, once logged in, saves its e-mail,
 * name and phone, and the other asks for a password reset e-mail. Both check their required fields
 * on the device first. Each then shows the waiting state around a single API client call and puts
 * the server's error messages into a red label, which every new attempt hides again first. After a
 * successful registration, the returned token and roles become the current account and the push
 * registration is redone. The page then either pops or rebuilds the main page so the content loads
 * for that account.
 */
using MobileApp.Common.ApiContainer;
using Newtonsoft.Json;
using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Account;
using WelvaVan.DataObjects.Mail;

namespace MobileApp.Ui.Pages
{
    /// <summary>
    /// The account's registration, or its profile once logged in: e-mail, password and the fields the
    /// content's login element asks for (name, phone), sent to the customer's API (account/register); a new
    /// account is then the device's, its push registration made again, and the content reloaded for it
    /// (unless the caller keeps its page). As the Xamarin.Forms generation's RegistrationPage.
    /// </summary>
    public class RegistrationPage : ContentPageExtended
    {
        /// <summary>
        /// Null when the page is opened through the one-argument constructor, and then every
        /// optional field is shown.
        /// </summary>
        private readonly DataContentPageElement element;
        /// <summary>
        /// When true, a new account only pops this page instead of rebuilding the main page.
        /// </summary>
        private readonly bool noReloadOfContent;
        private readonly PageBase pageBase;
        private readonly LabelDefault errorLabel;
        private readonly EntryDefault email;
        private readonly EntryDefault password;
        private readonly EntryDefault firstName;
        private readonly EntryDefault lastName;
        private readonly EntryDefault phone;

        /// <summary>
        /// Without an element or callback, the name and phone fields always appear and nothing
        /// extra runs after a successful save.
        /// </summary>
        public RegistrationPage(INavigation navigation) : this(navigation, null, false, null)
        {
        }

        public RegistrationPage(INavigation navigation, DataContentPageElement element, bool noReloadOfContent, Action registered)
            : base(navigation, element?.DesignStylePageSafe() ?? LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            this.element = element;
            this.noReloadOfContent = noReloadOfContent;
            // The same style expression as the one passed to the base constructor, kept so the
            // controls below can use it.
            var style = element?.DesignStylePageSafe() ?? LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
            pageBase = new PageBase(this, true, style);
            // The title and button wording follow the login state at construction, so a page built
            // before logging in keeps the registration wording.
            Title = UiHelper.FormatBarTitle(Settings.IsLoggedIn ? GlobalResources.Account : GlobalResources.Register_Title, style);
            errorLabel = new LabelDefault(style) { TextColor = Colors.Red, IsVisible = false };
            // The e-mail and phone come from the stored account when there is one; the name fields
            // always start empty.
            email = Field(style, GlobalResources.Form_EmailPlaceholder, Keyboard.Email, Settings.Account?.Email);
            password = Field(style, GlobalResources.Password, Keyboard.Default, null);
            password.IsPassword = true;
            firstName = Field(style, GlobalResources.Form_FirstnamePlaceholder, Keyboard.Text, null);
            lastName = Field(style, GlobalResources.Form_LastnamePlaceholder, Keyboard.Text, null);
            phone = Field(style, GlobalResources.Form_PhonePlaceholder, Keyboard.Telephone, Settings.Account?.Phone);
            var send = new ButtonDefault(style) { Text = Settings.IsLoggedIn ? GlobalResources.Save : GlobalResources.Login_Register };
            send.Clicked += async (sender, e) => await Register(registered);
            var stack = new VerticalStackLayout { Spacing = 5, Padding = style.PaddingPlatform, Children = { errorLabel, email, password } };
            // The name fields are shown when there is no element or when the element enables them.
            if (element == null || element.RegistrationNameEnabled)
            {
                stack.Children.Add(firstName);
                stack.Children.Add(lastName);
            }

            // The phone field is also shown whenever SMS notifications are enabled, even if the
            // element turns the phone off.
            if (element == null || element.RegistrationPhoneEnabled || LogicState.CurrentDataContent.NotificationBySmsEnabled)
            {
                stack.Children.Add(phone);
            }

            stack.Children.Add(send);
            Content = pageBase.PreparePanel(new ScrollView { Content = stack });
        }

        private static EntryDefault Field(DesignStylePage style, string placeholder, Keyboard keyboard, string text) =>
            new EntryDefault(style) { Placeholder = placeholder, Keyboard = keyboard, Text = text };

        private async Task Register(Action registered)
        {
            // Read at click time: with no stored account, this is a new registration and the
            // password becomes required.
            bool isNewUser = !Settings.IsLoggedIn;
            errorLabel.Text = string.Empty;
            errorLabel.IsVisible = false;
            // The e-mail is always required. For example, a logged-in user with an empty password
            // passes this check, and no password is sent.
            if (string.IsNullOrEmpty(email.Text) || (isNewUser && string.IsNullOrEmpty(password.Text)))
            {
                errorLabel.Text = GlobalResources.Form_FillRequiredFields;
                errorLabel.IsVisible = true;
                return;
            }

            pageBase.ShowWaiting();
            // The token is null when there is no account yet, and the password is sent only for a
            // new user. In demo mode, no preferences are sent; otherwise preferences with an empty
            // category list are serialized to JSON.
            var request = new RegisterRequest
            {
                Token = Settings.Account?.Token,
                DeviceId = UiHelper.DeviceId,
                Email = email.Text,
                Password = isNewUser ? password.Text : null,
                IsNewUser = isNewUser,
                FirstName = firstName.Text,
                LastName = lastName.Text,
                Phone = phone.Text,
                Preferences = Settings.IsDemo ? null : JsonConvert.SerializeObject(new AccountPreferences { NotificationCategories = string.Empty }),
            };
            RegisterResponse response;
            using (var client = new WelvaVanClient())
            {
                response = await client.Register(request);
            }

            pageBase.HideWaiting();
            // A null response shows the general message; otherwise every server error is shown on
            // its own line.
            if (response == null || response.Errors?.Count > 0)
            {
                errorLabel.Text = response == null ? GlobalResources.GeneralErrorMessage : string.Join("\n", response.Errors.Select(e => e.Message));
                errorLabel.IsVisible = true;
                return;
            }

            // The stored account is replaced, with the phone taken from the request so it holds
            // what was just sent.
            Settings.Account = new Account { Email = email.Text, Token = response.Token, Roles = response.Roles, Phone = request.Phone };
            Settings.DataContentVersion = null;
            // The push registration is redone with empty options. If it succeeds, the saved
            // categories are cleared, which NotificationParametersPage reads as every non-private
            // category switched on.
            using (var pushApiClient = new PushApiClient())
            {
                await pushApiClient.Initialize();
                var push = await pushApiClient.Register(options: string.Empty);
                if (push != null && push.IsSuccess)
                {
                    Settings.NotificationCategories = null;
                }
            }

            // The caller's callback runs before any navigation.
            registered?.Invoke();
            // Saving an existing profile, or a caller that keeps its page, only pops back. A new
            // account instead rebuilds the main page and flags the notification settings when the
            // content has any categories.
            if (!isNewUser || noReloadOfContent)
            {
                await NavigationLocal.PopAsync();
            }
            else
            {
                ((App)Application.Current).ShowNotificationParameters = LogicState.CurrentDataContent.NotificationCategories?.Any() == true;
                ((App)Application.Current).ReloadMainPage(false);
            }
        }
    }

    /// <summary>
    /// Asks the customer's API to send the account's password reset (account/forgotpassword), as the
    /// Xamarin.Forms generation's ForgotPasswordPage.
    /// </summary>
    public class ForgotPasswordPage : ContentPageExtended
    {
        private readonly PageBase pageBase;
        private readonly LabelDefault errorLabel;
        private readonly EntryDefault email;

        public ForgotPasswordPage(INavigation navigation, DataContentPageElement element)
            : base(navigation, element?.DesignStylePageSafe() ?? LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            var style = element?.DesignStylePageSafe() ?? LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
            pageBase = new PageBase(this, true, style);
            Title = UiHelper.FormatBarTitle(GlobalResources.ForgotPassword, style);
            errorLabel = new LabelDefault(style) { TextColor = Colors.Red, IsVisible = false };
            email = new EntryDefault(style) { Placeholder = GlobalResources.Form_EmailPlaceholder, Keyboard = Keyboard.Email };
            var send = new ButtonDefault(style) { Text = GlobalResources.Send };
            send.Clicked += async (sender, e) => await Send();
            Content = pageBase.PreparePanel(new VerticalStackLayout { Spacing = 5, Padding = style.PaddingPlatform, Children = { errorLabel, email, send } });
        }

        /// <summary>
        /// Only the e-mail is required; the request carries it together with the device id.
        /// </summary>
        private async Task Send()
        {
            errorLabel.Text = string.Empty;
            errorLabel.IsVisible = false;
            if (string.IsNullOrEmpty(email.Text))
            {
                errorLabel.Text = GlobalResources.Form_FillRequiredFields;
                errorLabel.IsVisible = true;
                return;
            }

            pageBase.ShowWaiting();
            ForgotPasswordResponse response;
            using (var client = new WelvaVanClient())
            {
                response = await client.ForgotPassword(new ForgotPasswordRequest { DeviceId = UiHelper.DeviceId, Email = email.Text });
            }

            pageBase.HideWaiting();
            // Only a response that carries errors keeps the user on the page; otherwise the
            // confirmation alert is shown and the page is popped.
            if (response?.Errors?.Count > 0)
            {
                errorLabel.Text = string.Join("\n", response.Errors.Select(e => e.Message));
                errorLabel.IsVisible = true;
                return;
            }

            await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.ForgotPassword_Confirmation, GlobalResources.Ok);
            await NavigationLocal.PopAsync();
        }
    }
}
