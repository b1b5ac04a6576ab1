/*
 * Builds the forgot-password page in code: an account-number form, SMS and email send buttons, and
 * an OTP entry, stacked in a scrolling grid over a full-size background. All four buttons start
 * disabled, are enabled by a trigger when their source entry has text, and hide while IsBusy is
 * true.
 */
using ValtaTra.Engage.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    public partial class ForgotPasswordPage : ForgotPasswordPageXaml
    {
        private void InitializeComponent()
        {
            requiredAccountNumberValidator = new RequiredValidationBehavior();
            requiredOTPValidator = new RequiredValidationBehavior();

            Title = Translate("MakePaymentText");
            SetBinding(Page.IsBusyProperty, new Binding("IsBusy"));

            var mainLayout = new RelativeLayout();

            imgBackground = new Image();
            imgBackground.Style = GetResource<Style>("ImageBGStyle");
            mainLayout.Children.Add(imgBackground,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            var scrollView = new ScrollView();

            var contentGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition());
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Logo
            logoStack = new StackLayout
            {
                Padding = new Thickness(20, 20, 20, 40),
                Scale = 0,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(logoStack, 1);
            Grid.SetColumnSpan(logoStack, 2);
            var logoImage = new Image { HorizontalOptions = LayoutOptions.CenterAndExpand };
            logoImage.Style = GetResource<Style>("ImageLogoStyle");
            logoImage.VerticalOptions = LayoutOptions.StartAndExpand;
            logoStack.Children.Add(logoImage);
            contentGrid.Children.Add(logoStack);

            // Account number form
            forgotPassFormStack = new StackLayout
            {
                Padding = new Thickness(40, 20, 40, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Scale = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(forgotPassFormStack, 2);
            Grid.SetColumnSpan(forgotPassFormStack, 2);

            var headingStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 40),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal
            };
            lblHeadingIcon = new Label
            {
                FontFamily = "FontAwesome",
                HorizontalOptions = LayoutOptions.Center
            };
            lblHeadingIcon.Style = GetResource<Style>("LabelHeadingStyle");
            lblHeadingIcon.Text = "\uF09C";
            lblHeadingIcon.TextColor = GetResource<Color>("DarkMediumGray");
            headingStack.Children.Add(lblHeadingIcon);

            lblHeading = new Label { HorizontalOptions = LayoutOptions.Center };
            lblHeading.Style = GetResource<Style>("LabelHeadingStyle");
            lblHeading.Text = Translate("ForgotUsernamePasswordText");
            lblHeading.TextColor = GetResource<Color>("DarkMediumGray");
            headingStack.Children.Add(lblHeading);
            forgotPassFormStack.Children.Add(headingStack);

            forgotPassGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            forgotPassGrid.RowDefinitions.Add(new RowDefinition());
            forgotPassGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            forgotPassGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            forgotPassGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            forgotPassGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            accountNumberIconView = new ContentView();
            Grid.SetRow(accountNumberIconView, 0);
            Grid.SetColumn(accountNumberIconView, 1);
            accountNumberSuccessErrorIcon = new Label { FontFamily = "FontAwesome" };
            accountNumberSuccessErrorIcon.SetBinding(VisualElement.StyleProperty,
                new Binding("IsValid", converter: GetResource<IValueConverter>("boolToStyleIcon"), source: requiredAccountNumberValidator));
            accountNumberSuccessErrorIcon.Text = "\uF007";
            accountNumberIconView.Content = accountNumberSuccessErrorIcon;
            forgotPassGrid.Children.Add(accountNumberIconView);

            entryAccountNumber = new ExtEntry();
            Grid.SetRow(entryAccountNumber, 0);
            Grid.SetColumn(entryAccountNumber, 2);
            entryAccountNumber.BackgroundColor = Color.Transparent;
            entryAccountNumber.SetValue(ExtEntry.HasBorderProperty, false);
            entryAccountNumber.Keyboard = Keyboard.Text;
            entryAccountNumber.Placeholder = Translate("AccountNumberText");
            entryAccountNumber.PlaceholderColor = GetResource<Color>("DarkMediumGray");
            entryAccountNumber.Style = GetResource<Style>("ExtEntryStyle");
            entryAccountNumber.SetValue(ExtEntry.iOSCustomPaddingProperty, Device.RuntimePlatform == Device.iOS ? 115 : 0);
            entryAccountNumber.Behaviors.Add(requiredAccountNumberValidator);
            forgotPassGrid.Children.Add(entryAccountNumber);

            lblAccountNumberMsg = new Label();
            Grid.SetRow(lblAccountNumberMsg, 1);
            Grid.SetColumn(lblAccountNumberMsg, 2);
            lblAccountNumberMsg.SetBinding(VisualElement.StyleProperty,
                new Binding("IsValid", converter: GetResource<IValueConverter>("boolToStyleRequired"), source: requiredAccountNumberValidator));
            forgotPassGrid.Children.Add(lblAccountNumberMsg);
            forgotPassFormStack.Children.Add(forgotPassGrid);

            btnSubmit = new Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsEnabled = false
            };
            btnSubmit.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: InverseBoolConverter.Instance));
            btnSubmit.Style = GetResource<Style>("BorderedButtonSecondaryLight");
            btnSubmit.Text = Translate("SubmitText");
            btnSubmit.Triggers.Add(CreateEnableWhenEnteredTrigger(entryAccountNumber));
            forgotPassFormStack.Children.Add(btnSubmit);

            hdnPartyCode = new Label { IsVisible = false, Text = "" };
            forgotPassFormStack.Children.Add(hdnPartyCode);
            hdnOverCompany = new Label { IsVisible = false, Text = "" };
            forgotPassFormStack.Children.Add(hdnOverCompany);
            hdnMobileNo = new Label { IsVisible = false, Text = "" };
            forgotPassFormStack.Children.Add(hdnMobileNo);
            hdnEmail = new Label { IsVisible = false, Text = "" };
            forgotPassFormStack.Children.Add(hdnEmail);
            contentGrid.Children.Add(forgotPassFormStack);

            // Send code by SMS
            sendSmsStack = new StackLayout
            {
                Padding = new Thickness(40, 40, 40, 0),
                Scale = 0,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(sendSmsStack, 3);
            Grid.SetColumnSpan(sendSmsStack, 2);

            sendSmsGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            sendSmsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            sendSmsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            sendSmsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            sendSmsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            btnSendOtp = new Button();
            Grid.SetRow(btnSendOtp, 0);
            Grid.SetColumn(btnSendOtp, 0);
            Grid.SetColumnSpan(btnSendOtp, 3);
            btnSendOtp.HorizontalOptions = LayoutOptions.FillAndExpand;
            btnSendOtp.IsEnabled = false;
            btnSendOtp.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: InverseBoolConverter.Instance));
            btnSendOtp.Style = GetResource<Style>("BorderedButtonSecondaryLight");
            btnSendOtp.Text = "Send OTP";
            btnSendOtp.Triggers.Add(CreateEnableWhenEnteredTrigger(entryAccountNumber));
            sendSmsGrid.Children.Add(btnSendOtp);
            sendSmsStack.Children.Add(sendSmsGrid);
            contentGrid.Children.Add(sendSmsStack);

            // Send code by e-mail
            sendEmailStack = new StackLayout
            {
                Padding = new Thickness(40, 0, 40, 0),
                Scale = 0,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(sendEmailStack, 4);
            Grid.SetColumnSpan(sendEmailStack, 2);

            sendEmailGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            sendEmailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            sendEmailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            sendEmailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            sendEmailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            sendEmailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            lblOr = new Label();
            Grid.SetRow(lblOr, 0);
            Grid.SetColumn(lblOr, 0);
            Grid.SetColumnSpan(lblOr, 3);
            lblOr.HorizontalOptions = LayoutOptions.Center;
            lblOr.Style = GetResource<Style>("LabelHeadingStyle");
            lblOr.Text = Translate("ORtext");
            lblOr.TextColor = GetResource<Color>("DarkMediumGray");
            sendEmailGrid.Children.Add(lblOr);

            btnSentEmail = new Button();
            Grid.SetRow(btnSentEmail, 1);
            Grid.SetColumn(btnSentEmail, 0);
            Grid.SetColumnSpan(btnSentEmail, 3);
            btnSentEmail.HorizontalOptions = LayoutOptions.FillAndExpand;
            btnSentEmail.IsEnabled = false;
            btnSentEmail.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: InverseBoolConverter.Instance));
            btnSentEmail.Style = GetResource<Style>("BorderedButtonSecondaryLight");
            btnSentEmail.Text = "Send Email";
            btnSentEmail.Triggers.Add(CreateEnableWhenEnteredTrigger(entryAccountNumber));
            sendEmailGrid.Children.Add(btnSentEmail);
            sendEmailStack.Children.Add(sendEmailGrid);
            contentGrid.Children.Add(sendEmailStack);

            // Code validation
            OTPValidateStack = new StackLayout
            {
                Padding = new Thickness(40, 0, 40, 0),
                Scale = 0,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(OTPValidateStack, 5);
            Grid.SetColumnSpan(OTPValidateStack, 2);

            OTPValidateGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            OTPValidateGrid.RowDefinitions.Add(new RowDefinition());
            OTPValidateGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            OTPValidateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            OTPValidateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            OTPValidateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            OTPIconView = new ContentView();
            Grid.SetRow(OTPIconView, 0);
            Grid.SetColumn(OTPIconView, 1);
            OTPSuccessErrorIcon = new Label { FontFamily = "FontAwesome" };
            OTPSuccessErrorIcon.SetBinding(VisualElement.StyleProperty,
                new Binding("IsValid", converter: GetResource<IValueConverter>("boolToStyleIcon"), source: requiredOTPValidator));
            OTPSuccessErrorIcon.Text = "\uF075";
            OTPIconView.Content = OTPSuccessErrorIcon;
            OTPValidateGrid.Children.Add(OTPIconView);

            entryOTP = new ExtEntry();
            Grid.SetRow(entryOTP, 0);
            Grid.SetColumn(entryOTP, 2);
            entryOTP.BackgroundColor = Color.Transparent;
            entryOTP.SetValue(ExtEntry.HasBorderProperty, false);
            entryOTP.Keyboard = Keyboard.Numeric;
            entryOTP.SetValue(ExtEntry.MaxLengthProperty, 5);
            entryOTP.Placeholder = Translate("OTP");
            entryOTP.PlaceholderColor = GetResource<Color>("DarkMediumGray");
            entryOTP.Style = GetResource<Style>("ExtEntryStyle");
            entryOTP.SetValue(ExtEntry.iOSCustomPaddingProperty, Device.RuntimePlatform == Device.iOS ? 115 : 0);
            entryOTP.Behaviors.Add(requiredOTPValidator);
            OTPValidateGrid.Children.Add(entryOTP);

            lblOTPNumberMsg = new Label();
            Grid.SetRow(lblOTPNumberMsg, 1);
            Grid.SetColumn(lblOTPNumberMsg, 2);
            lblOTPNumberMsg.SetBinding(VisualElement.StyleProperty,
                new Binding("IsValid", converter: GetResource<IValueConverter>("boolToStyleRequired"), source: requiredOTPValidator));
            OTPValidateGrid.Children.Add(lblOTPNumberMsg);
            OTPValidateStack.Children.Add(OTPValidateGrid);

            btnValidateOtp = new Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsEnabled = false
            };
            btnValidateOtp.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: InverseBoolConverter.Instance));
            btnValidateOtp.Style = GetResource<Style>("BorderedButtonSecondaryLight");
            btnValidateOtp.Text = Translate("ValidateOTP");
            btnValidateOtp.Triggers.Add(CreateEnableWhenEnteredTrigger(entryOTP));
            OTPValidateStack.Children.Add(btnValidateOtp);
            contentGrid.Children.Add(OTPValidateStack);

            layoutActivityIndicator = new ActivityIndicatorPage();
            Grid.SetRowSpan(layoutActivityIndicator, 7);
            Grid.SetColumnSpan(layoutActivityIndicator, 2);
            layoutActivityIndicator.IsVisible = false;
            layoutActivityIndicator.Scale = 0;
            contentGrid.Children.Add(layoutActivityIndicator);

            scrollView.Content = contentGrid;
            mainLayout.Children.Add(scrollView,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            Content = mainLayout;
        }

        private static MultiTrigger CreateEnableWhenEnteredTrigger(Entry source)
        {
            var trigger = new MultiTrigger(typeof(Button));
            // The converter output for the entry's text length must equal the string "true" for
            // the condition to hold.
            trigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("Text.Length", converter: GetResource<IValueConverter>("dataHasBeenEntered"), source: source),
                Value = "true"
            });
            // When the condition stops holding, the setter is removed and the button reverts to
            // its initial IsEnabled false.
            trigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = true });
            return trigger;
        }

        private static T GetResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
