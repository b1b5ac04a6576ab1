/*
 * A content form is sent here with its topic, message and sender details, and the app's settings
 * page is also built here. The form fills empty sender fields from the logged-in account's profile
 * each time it appears. Sending goes through the page helper's call queue rather than a direct
 * call, and the result comes back through the IApiCallerDone methods, which post their UI work to
 * the main thread. On the settings page, picking another language or toggling notifications redoes
 * the push registration, and a new language also rebuilds the main page.
 */
using Switch = Microsoft.Maui.Controls.Switch;
using MobileApp.Common.ApiContainer;
using WelvaVan.DataObjects.Account;

namespace MobileApp.Ui.Pages
{
    /// <summary>
    /// A form of the content (contact, idea box, the quiz's draw): the topic, whose receiver the content
    /// names, the message, the sender's names, phone and e-mail (filled from the account's profile when logged
    /// in), sent to the content server (Helper/SendForm); its thanks are shown, then the page closes. As the
    /// Xamarin.Forms generation's FormPage.
    /// </summary>
    public class FormPage : ContentPageExtended, IApiCallerDone
    {
        private readonly DataContentPageElement element;
        private readonly PageBase pageBase;
        private readonly Picker topic;
        private readonly Editor message;
        private readonly EntryDefault lastName;
        private readonly EntryDefault firstName;
        private readonly EntryDefault phone;
        private readonly EntryDefault email;

        public FormPage(INavigation navigation, DataContentPageElement element) : base(navigation, element)
        {
            // The element is required here because its topics, receiver e-mail, form type and
            // thanks text are all read later.
            this.element = element ?? throw new ArgumentNullException(nameof(element));
            var style = element.DesignStylePageSafe();
            pageBase = new PageBase(this, true, style);
            Title = UiHelper.FormatBarTitle(element.Title, style);
            // The topic picker lists the element's objects in order, so a picker index is also an
            // index into ObjectsList. The picker is hidden when the list is empty.
            topic = new Picker { Title = GlobalResources.Form_TopicTitle, IsVisible = element.ObjectsList.Any() };
            foreach (var formObject in element.ObjectsList)
            {
                topic.Items.Add(formObject.Object);
            }

            // The first topic is preselected; with no topics the index stays at -1, and the
            // request falls back to the element's own e-mail.
            topic.SelectedIndex = element.ObjectsList.Any() ? 0 : -1;
            message = new Editor { HeightRequest = 160, Placeholder = GlobalResources.Form_MessagePlaceholder };
            lastName = new EntryDefault(style) { Placeholder = GlobalResources.Form_LastnamePlaceholder };
            firstName = new EntryDefault(style) { Placeholder = GlobalResources.Form_FirstnamePlaceholder };
            phone = new EntryDefault(style) { Placeholder = GlobalResources.Form_PhonePlaceholder, Keyboard = Keyboard.Telephone };
            email = new EntryDefault(style) { Placeholder = GlobalResources.Form_EmailPlaceholder, Keyboard = Keyboard.Email };
            var send = new ButtonDefault(style) { Text = GlobalResources.Form_Send };
            send.Clicked += async (sender, e) => await Send();
            var stack = new VerticalStackLayout
            {
                Spacing = 5,
                Padding = style.PaddingPlatform,
                Children =
                {
                    topic, new LabelDefault(style) { Text = GlobalResources.Form_MessageTitle }, message,
                    new LabelDefault(style) { Text = GlobalResources.Form_SenderInformation }, lastName, firstName, phone, email, send,
                },
            };
            Content = pageBase.PreparePanel(new ScrollView { Content = stack, BackgroundColor = DesignStyleHelper.ConvertFromHex(style.Background.BackgroundColor) });
        }

        /// <summary>
        /// The page helper's OnAppearing runs first. Without a login, nothing else happens.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            pageBase.OnAppearing();
            if (!Settings.IsLoggedIn)
            {
                return;
            }

            using var client = new WelvaVanClient();
            // The profile is fetched on every appearance, not once per page.
            var profile = await client.GetProfile(new GetProfileRequest { DeviceId = UiHelper.DeviceId, Email = Settings.Account.Email, Token = Settings.Account.Token });
            if (profile != null)
            {
                // Only empty fields take the profile's values, so text typed before leaving and
                // coming back is kept. A null profile leaves every field as it is.
                firstName.Text = string.IsNullOrEmpty(firstName.Text) ? profile.FirstName : firstName.Text;
                lastName.Text = string.IsNullOrEmpty(lastName.Text) ? profile.LastName : lastName.Text;
                phone.Text = string.IsNullOrEmpty(phone.Text) ? profile.Phone : phone.Text;
                email.Text = string.IsNullOrEmpty(email.Text) ? profile.Email : email.Text;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            pageBase.OnDisappearing();
        }

        /// <summary>
        /// The message is the only required field; the names, phone and e-mail may be sent empty.
        /// </summary>
        private async Task Send()
        {
            if (string.IsNullOrEmpty(message.Text))
            {
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.Form_FillRequiredFields, GlobalResources.Ok);
                return;
            }

            pageBase.ShowWaiting();
            // For example, with topics A and B and B chosen, the index is 1, so B's e-mail is the
            // receiver and B's text is the theme.
            var chosen = topic.SelectedIndex >= 0 ? element.ObjectsList[topic.SelectedIndex] : null;
            var request = new SendFormRequest
            {
                DeviceId = UiHelper.DeviceId,
                ElementId = element.Id,
                ReceiverEmail = chosen?.Email ?? element.Email,
                Theme = chosen?.Object,
                SenderFirstName = firstName.Text,
                SenderLastName = lastName.Text,
                SenderPhone = phone.Text,
                SenderEmail = email.Text,
                // The quiz's draw sends the quiz's answers with the message.
                Message = element.FormType == 3 ? message.Text + "\n" + QuizManager.Instance().GetQuizSummary() : message.Text,
            };
            // The request is queued on the page helper with the API call language, and its outcome
            // arrives in the methods below.
            await pageBase.EnqueueCaller(new CallerWaiting(CallKind.SendForm, UiHelper.LanguageForApiCall, false, request));
        }

        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException) => pageBase.TaskDone(callerWaiting, result, raisedException);

        /// <summary>
        /// An invalid result only ends the waiting state and leaves the form as typed.
        /// </summary>
        public void CallInvalidResult(CallerWaiting callerWaiting, object result) => UiHelper.BeginInvokeOnMainThreadSafe(() => pageBase.HideWaiting());

        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                pageBase.HideWaiting();
                var formResult = result as SendFormResult;
                // A result that is missing or carries errors shows the first error's text, or the
                // general message, and keeps the form open.
                if (formResult == null || formResult.Errors.Count > 0)
                {
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, formResult?.Errors.FirstOrDefault()?.ErrorMessage ?? GlobalResources.GeneralErrorMessage, GlobalResources.Ok);
                    return;
                }

                // The message is cleared before the thanks alert, and the page closes after it.
                message.Text = string.Empty;
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, element.ThanksMessage, GlobalResources.Ok);
                await NavigationLocal.PopAsync();
            });
        }

        public Uri AlternativeWebpage(CallerWaiting callerWaiting) => null;
    }

    /// <summary>
    /// The app's settings: its language (the content is loaded again in it, the push registration made in
    /// it), notifications on or off, the account's log out; as the Xamarin.Forms generation's ParametersPage.
    /// </summary>
    public class ParametersPage : ContentPageExtended
    {
        /// <summary>
        /// AllLanguages maps each language to the text shown on its radio button.
        /// </summary>
        private readonly Languages languages = new Languages();

        public ParametersPage(INavigation navigation) : base(navigation, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            var style = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
            Title = UiHelper.FormatBarTitle(GlobalResources.Parameters, style);
            var stack = new VerticalStackLayout { Spacing = 5, Padding = style.PaddingPlatform };
            stack.Children.Add(new LabelDefault(style) { Text = GlobalResources.ParametersSelectLanguage });
            foreach (var language in languages.AllLanguages)
            {
                // All radios share one group, so checking one unchecks the previous one. The
                // current language starts checked, and this is set before the handler is attached.
                var radio = new RadioButton { Content = language.Value, GroupName = "language", IsChecked = language.Key == Settings.CurrentLanguage, Value = language.Key };
                radio.CheckedChanged += async (sender, e) =>
                {
                    // CheckedChanged also fires for the radio being unchecked, so only the newly
                    // checked one acts.
                    if (e.Value)
                    {
                        await LanguageChosen((Language)((RadioButton)sender).Value);
                    }
                };
                stack.Children.Add(radio);
            }

            var notifications = new Switch { IsToggled = Settings.NotificationActive };
            notifications.Toggled += async (sender, e) => await NotificationToggled(e.Value);
            var row = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) } };
            row.Add(new LabelDefault(style) { Text = GlobalResources.NotificationsActive, VerticalOptions = LayoutOptions.Center }, 0, 0);
            row.Add(notifications, 1, 0);
            stack.Children.Add(row);
            // The log-out button exists only when logged in at construction, and it asks for
            // confirmation before logging out.
            if (Settings.IsLoggedIn)
            {
                var logout = new ButtonDefault(style) { Text = GlobalResources.Logout };
                logout.Clicked += async (sender, e) =>
                {
                    if (await NavigationState.NavigationPage.DisplayAlert(GlobalResources.Logout, GlobalResources.LogoutConfirm, GlobalResources.Yes, GlobalResources.No))
                    {
                        await LogicHelper.LogoutUser();
                    }
                };
                stack.Children.Add(logout);
            }

            Content = new ScrollView { Content = stack };
        }

        private async Task LanguageChosen(Language language)
        {
            // Picking no language, or the one already in use, changes nothing.
            if (language == Language.None || language == Settings.CurrentLanguage)
            {
                return;
            }

            // Without internet, the language is not changed, because the content has to be loaded
            // again in it.
            if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
            {
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
                return;
            }

            // The setting is stored and applied before the push registration, so the registration
            // is made in the new language. In demo mode, that registration is skipped.
            Settings.CurrentLanguage = language;
            UiHelper.DefineCurrentLanguage();
            if (!Settings.IsDemo)
            {
                using var pushApiClient = new PushApiClient();
                await pushApiClient.Initialize();
                await pushApiClient.Register();
            }

            ((App)Application.Current).ReloadMainPage(false);
        }

        private static async Task NotificationToggled(bool active)
        {
            // The setting is saved first, and then the push registration is redone. Turning
            // notifications on again sends the saved categories, or empty options when none are
            // saved.
            Settings.NotificationActive = active;
            using var pushApiClient = new PushApiClient();
            await pushApiClient.Initialize();
            // Off: registered again without categories.
            await pushApiClient.Register(options: active ? Settings.NotificationCategories ?? string.Empty : ";;");
        }
    }
}
