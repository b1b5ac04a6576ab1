/*
 * These pages let the device choose which content notification categories it receives, and let an
 * administrator send a notification. Both build one switch per category of the current content,
 * stored in a dictionary keyed by category id. The chosen ids are read back from that dictionary
 * when the button is pressed. Category choices go to the push registration options as ids joined
 * by semicolons. A new notification is queued through the page helper, and its result comes back
 * through the IApiCallerDone methods.
 */
using Switch = Microsoft.Maui.Controls.Switch;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;

namespace MobileApp.Ui.Pages
{
    /// <summary>
    /// The categories of the content's notifications the device receives: one switch each, saved with the
    /// device's push registration (push service RegisterV4, its options); as the Xamarin.Forms generation's
    /// NotificationParametersPage.
    /// </summary>
    public class NotificationParametersPage : ContentPageExtended
    {
        private readonly PageBase pageBase;
        /// <summary>
        /// Maps category id to its switch; later entries for the same id replace earlier ones.
        /// </summary>
        private readonly Dictionary<int, Switch> categories = new Dictionary<int, Switch>();

        public NotificationParametersPage(INavigation navigation) : base(navigation, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            var style = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
            pageBase = new PageBase(this, true, style);
            Title = UiHelper.FormatBarTitle(GlobalResources.ConfigureNotifications, style);
            // The saved options are split on semicolons and empty parts are dropped, so ";;"
            // yields no ids at all.
            var enabled = (Settings.NotificationCategories ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries);
            var stack = new VerticalStackLayout { Spacing = 5, Padding = style.PaddingPlatform };
            foreach (var category in LogicState.CurrentDataContent.NotificationCategories ?? Array.Empty<DataContentNotificationCategory>())
            {
                // With nothing saved, every non-private category starts on. Otherwise only the
                // saved ids are on; for example, saved "2;5" turns on only categories 2 and 5.
                var toggle = new Switch { IsToggled = (!category.IsPrivateCategory && string.IsNullOrEmpty(Settings.NotificationCategories)) || enabled.Contains(category.Id.ToString(CultureInfo.InvariantCulture)) };
                categories[category.Id] = toggle;
                var row = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) } };
                row.Add(new LabelDefault(style) { Text = category.Name, VerticalOptions = LayoutOptions.Center }, 0, 0);
                row.Add(toggle, 1, 0);
                stack.Children.Add(row);
            }

            var save = new ButtonDefault(style) { Text = GlobalResources.Save };
            save.Clicked += async (sender, e) => await Save();
            stack.Children.Add(save);
            Content = pageBase.PreparePanel(new ScrollView { Content = stack });
        }

        private async Task Save()
        {
            pageBase.ShowWaiting();
            // Only switched-on categories count; for example, 2 and 5 on gives "2;5", and none
            // gives ";;".
            var chosen = categories.Where(c => c.Value.IsToggled).Select(c => c.Key).ToList();
            var options = chosen.Count > 0 ? string.Join(";", chosen) : ";;";
            CallBase response;
            using (var pushApiClient = new PushApiClient())
            {
                await pushApiClient.Initialize();
                response = await pushApiClient.Register(options: options);
            }

            pageBase.HideWaiting();
            // A missing response shows the network error text; otherwise the first server error is
            // shown. In both cases the saved categories stay unchanged.
            if (response == null || response.Errors.Count > 0)
            {
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, response?.Errors.FirstOrDefault()?.ErrorMessage ?? GlobalResources.NetworkError, GlobalResources.Ok);
                return;
            }

            // The options are saved only after the server accepts them, which also sets the
            // switches' starting state the next time the page opens.
            Settings.NotificationCategories = options;
            await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NotificationParameters, GlobalResources.Ok);
        }
    }

    /// <summary>
    /// An administrator's notification to the app's devices: its text, the categories it belongs to, also
    /// by e-mail or SMS when the content allows, sent to the content server (Helper/CreateNotification); as
    /// the Xamarin.Forms generation's CreateNotificationPage.
    /// </summary>
    public class CreateNotificationPage : ContentPageExtended, IApiCallerDone
    {
        private readonly PageBase pageBase;
        private readonly Editor message;
        /// <summary>
        /// Both switches always exist, but each is added to the page only when the content enables
        /// e-mail or SMS; a hidden one stays off.
        /// </summary>
        private readonly Switch mail = new Switch();
        private readonly Switch sms = new Switch();
        private readonly Dictionary<int, Switch> categories = new Dictionary<int, Switch>();

        public CreateNotificationPage(INavigation navigation) : base(navigation, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            var style = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
            pageBase = new PageBase(this, true, style);
            Title = UiHelper.FormatBarTitle(GlobalResources.CreateNotification, style);
            var stack = new VerticalStackLayout { Spacing = 5, Padding = style.PaddingPlatform };
            foreach (var category in LogicState.CurrentDataContent.NotificationCategories ?? Array.Empty<DataContentNotificationCategory>())
            {
                var toggle = new Switch();
                categories[category.Id] = toggle;
                stack.Children.Add(Row(style, category.Name, toggle));
            }

            if (LogicState.CurrentDataContent.NotificationByEmailEnabled)
            {
                stack.Children.Add(Row(style, GlobalResources.Email, mail));
            }

            if (LogicState.CurrentDataContent.NotificationBySmsEnabled)
            {
                stack.Children.Add(Row(style, GlobalResources.SMS, sms));
            }

            stack.Children.Add(new LabelDefault(style) { Text = GlobalResources.NotificationContent });
            message = new Editor { HeightRequest = 120, Placeholder = GlobalResources.NotificationContent };
            stack.Children.Add(message);
            var send = new ButtonDefault(style) { Text = GlobalResources.Send };
            send.Clicked += async (sender, e) => await Send();
            stack.Children.Add(send);
            Content = pageBase.PreparePanel(new ScrollView { Content = stack });
            // The page helper's appearing step is run once here, at construction.
            pageBase.OnAppearing();
        }

        /// <summary>
        /// Builds a label and switch row with the label filling the space and the switch at its
        /// natural width.
        /// </summary>
        private static Grid Row(DesignStylePage style, string text, Switch toggle)
        {
            var row = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) } };
            row.Add(new LabelDefault(style) { Text = text, VerticalOptions = LayoutOptions.Center }, 0, 0);
            row.Add(toggle, 1, 0);
            return row;
        }

        private async Task Send()
        {
            // Unlike the contact form, a message made only of whitespace is also refused.
            if (string.IsNullOrWhiteSpace(message.Text))
            {
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.Form_FillRequiredFields, GlobalResources.Ok);
                return;
            }

            pageBase.ShowWaiting();
            // The same text in every language of the content.
            var texts = new Languages().AllLanguages.Keys.ToDictionary(l => l.GetApiParameter(), l => message.Text);
            // Without an account, the token is null and the author is sent as "unknown". The
            // categories may be empty, and the e-mail body is the same texts only when the mail
            // switch is on.
            var request = new CreateNotificationRequest
            {
                DeviceId = UiHelper.DeviceId,
                Token = Settings.Account?.Token,
                Author = Settings.Account?.Email ?? "unknown",
                NotificationCategoryIds = categories.Where(c => c.Value.IsToggled).Select(c => c.Key).ToList(),
                Message = texts,
                Body = mail.IsToggled ? texts : new Dictionary<string, string>(),
                EmailEnabled = mail.IsToggled,
                SmsEnabled = sms.IsToggled,
            };
            await pageBase.EnqueueCaller(new CallerWaiting(CallKind.CreateNotification, UiHelper.LanguageForApiCall, false, request));
        }

        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException) => pageBase.TaskDone(callerWaiting, result, raisedException);

        public void CallInvalidResult(CallerWaiting callerWaiting, object result) => UiHelper.BeginInvokeOnMainThreadSafe(() => pageBase.HideWaiting());

        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                pageBase.HideWaiting();
                var response = result as CreateNotificationResult;
                // A missing result or one with errors shows an alert and keeps the typed text.
                if (response == null || response.Errors.Count > 0)
                {
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, response?.Errors.FirstOrDefault()?.ErrorMessage ?? GlobalResources.GeneralErrorMessage, GlobalResources.Ok);
                    return;
                }

                // On success, the text is cleared so it is not sent twice, and the page stays open
                // for another notification.
                message.Text = string.Empty;
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NotificationCreated, GlobalResources.Ok);
            });
        }

        public Uri AlternativeWebpage(CallerWaiting callerWaiting) => null;
    }
}
