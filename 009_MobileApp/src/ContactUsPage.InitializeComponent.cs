using System;
using ValtaTra.Engage.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    public partial class ContactUsPage : ContactUsPageXaml
    {
        #region "Constructors"

#if false // repeats ContactUsPage() of ContactUsPage.xaml.cs, which also calls InitializeComponent (through Initialize)
        /// <summary>
        /// The page is built entirely in code, so this InitializeComponent is the private method
        /// below, not one generated from XAML.
        /// </summary>
        public ContactUsPage()
        {
            InitializeComponent();
        }
#endif
        
        #endregion

        #region "Layout"

        private void InitializeComponent()
        {
            contactusPage = this;
            Title = Translate("ContactUsText");
            this.SetBinding(IsBusyProperty, "IsBusy");

            requiredEnquiryValidator = new PickerBehavior();
            var requiredStyleConverter = FindResource<IValueConverter>("boolToStyleRequired");

            var rootLayout = new RelativeLayout();

            imgBackground = new Image { Style = FindResource<Style>("ImageBGStyle") };
            rootLayout.Children.Add(imgBackground,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            var mainGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.Fill
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            // Contact details
            contactDetailsStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Scale = 0,
                Spacing = 0
            };

            contactHeadingStack = new StackLayout
            {
                Padding = new Thickness(20, 10),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(contactHeadingStack, 0);

            getInTouchHeadingStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal
            };
            lblDetailsHeadingIcon = new Label
            {
                FontFamily = "FontAwesome",
                FontSize = 16,
                Style = FindResource<Style>("LabelHeadingStyle"),
                Text = "\uF095"
            };
            getInTouchHeadingStack.Children.Add(lblDetailsHeadingIcon);
            lblDetailsHeading = new Label
            {
                FontSize = 16,
                Style = FindResource<Style>("LabelHeadingStyle"),
                Text = Translate("GetInTouchText")
            };
            getInTouchHeadingStack.Children.Add(lblDetailsHeading);
            contactHeadingStack.Children.Add(getInTouchHeadingStack);
            contactDetailsStack.Children.Add(contactHeadingStack);

            // Call
            callStack = new StackLayout
            {
                Padding = new Thickness(40, 0),
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(callStack, 1);
            var callGrid = CreateDetailGrid();
            lblCallHeading = CreateDetailHeading("CallText");
            callGrid.Children.Add(lblCallHeading);
            lblCallValue = CreateDetailValue();
            frameCall = CreateDetailFrame(lblCallValue, OnCallTapped);
            callGrid.Children.Add(frameCall);
            callStack.Children.Add(callGrid);
            contactDetailsStack.Children.Add(callStack);

            // Email
            emailStack = new StackLayout
            {
                Padding = new Thickness(40, 0),
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(emailStack, 2);
            var emailGrid = CreateDetailGrid();
            lblEmailHeading = CreateDetailHeading("EmailText");
            emailGrid.Children.Add(lblEmailHeading);
            lblEmailValue = CreateDetailValue();
            frameEmail = CreateDetailFrame(lblEmailValue, OnEmailTapped);
            emailGrid.Children.Add(frameEmail);
            emailStack.Children.Add(emailGrid);
            contactDetailsStack.Children.Add(emailStack);

            // Website
            websiteStack = new StackLayout
            {
                Padding = new Thickness(40, 0),
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(websiteStack, 3);
            var websiteGrid = CreateDetailGrid();
            lblWebsiteHeading = CreateDetailHeading("WebsiteText");
            websiteGrid.Children.Add(lblWebsiteHeading);
            lblWebsiteValue = CreateDetailValue();
            frameWebsite = CreateDetailFrame(lblWebsiteValue, OnWebsiteTapped);
            websiteGrid.Children.Add(frameWebsite);
            websiteStack.Children.Add(websiteGrid);
            contactDetailsStack.Children.Add(websiteStack);

            mainGrid.Children.Add(contactDetailsStack);

            // Contact form
            contactFormStack = new StackLayout
            {
                Padding = new Thickness(20, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Scale = 0,
                Spacing = 15
            };
            Grid.SetRow(contactFormStack, 4);

            formHeadingStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal
            };
            lblFormHeadingIcon = new Label
            {
                FontFamily = "FontAwesome",
                FontSize = 16,
                Style = FindResource<Style>("LabelHeadingStyle"),
                Text = "\uF145"
            };
            formHeadingStack.Children.Add(lblFormHeadingIcon);
            lblFormHeading = new Label
            {
                FontSize = 16,
                Style = FindResource<Style>("LabelHeadingStyle"),
                Text = Translate("SubmitOnlineText")
            };
            formHeadingStack.Children.Add(lblFormHeading);
            contactFormStack.Children.Add(formHeadingStack);

            var enquiryStack = new StackLayout { Orientation = StackOrientation.Vertical };
            var enquiryHeadingStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            var enquiryHeadingGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            enquiryHeadingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            enquiryHeadingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            lblEnquiryHeading = new Label
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetColumn(lblEnquiryHeading, 0);
            lblEnquiryHeading.SetBinding(StyleProperty,
                new Binding("IsValid", converter: requiredStyleConverter, source: requiredEnquiryValidator));
            lblEnquiryHeading.Text = Translate("PurposeEnquiryText");
            lblEnquiryHeading.TextColor = FindResource<Color>("DarkMediumGray");
            enquiryHeadingGrid.Children.Add(lblEnquiryHeading);

            lblEnquiryMsg = new Label { HorizontalOptions = LayoutOptions.EndAndExpand };
            Grid.SetColumn(lblEnquiryMsg, 1);
            lblEnquiryMsg.SetBinding(StyleProperty,
                new Binding("IsValid", converter: requiredStyleConverter, source: requiredEnquiryValidator));
            enquiryHeadingGrid.Children.Add(lblEnquiryMsg);

            enquiryHeadingStack.Children.Add(enquiryHeadingGrid);
            enquiryStack.Children.Add(enquiryHeadingStack);

            var pickerContainer = new ContentView
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            pickerEnquiry = new ExtPicker
            {
                BackgroundColor = Color.Transparent,
                BindingContext = this
            };
            pickerEnquiry.SetValue(ExtPicker.DisplayPropertyProperty, "Display");
            pickerEnquiry.SetBinding(ExtPicker.ItemsSourceProperty, "RequestTypeValues", BindingMode.TwoWay);
            pickerEnquiry.SetBinding(ExtPicker.SelectedItemProperty, "Selected", BindingMode.TwoWay);
            pickerEnquiry.Behaviors.Add(requiredEnquiryValidator);
            pickerContainer.Content = pickerEnquiry;
            enquiryStack.Children.Add(pickerContainer);
            contactFormStack.Children.Add(enquiryStack);

            frameDescription = new Frame
            {
                Padding = new Thickness(0, 0),
                BackgroundColor = Color.Transparent,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.Start,
                OutlineColor = Color.Transparent
            };
            var descriptionTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            descriptionTap.Tapped += OnDescriptionTapped;
            frameDescription.GestureRecognizers.Add(descriptionTap);

            var descriptionHeadingStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal
            };
            lblDescriptionHeading = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = FindResource<Style>("LabelFieldHeadingStyle"),
                Text = Translate("DescriptionText"),
                TextColor = FindResource<Color>("DarkMediumGray")
            };
            descriptionHeadingStack.Children.Add(lblDescriptionHeading);
            lblDescriptionHeadingIcon = new Label
            {
                FontFamily = "FontAwesome",
                HorizontalOptions = LayoutOptions.Start,
                Style = FindResource<Style>("LabelFieldHeadingStyle"),
                Text = "\uF05A",
                TextColor = FindResource<Color>("DarkMediumGray")
            };
            descriptionHeadingStack.Children.Add(lblDescriptionHeadingIcon);
            frameDescription.Content = descriptionHeadingStack;
            contactFormStack.Children.Add(frameDescription);

            editorDescription = new ExtEditor
            {
                ActiveBorderColor = FindResource<Color>("SecondaryThemeLight"),
                HeightRequest = 125,
                Keyboard = Keyboard.Text,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            contactFormStack.Children.Add(editorDescription);

            switchStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            lblSwitchHeading = new Label
            {
                Style = FindResource<Style>("LabelFieldHeadingStyle"),
                Text = Translate("SendMeCopyText")
            };
            switchStack.Children.Add(lblSwitchHeading);
            switchValue = new Switch { IsToggled = true };
            switchStack.Children.Add(switchValue);
            contactFormStack.Children.Add(switchStack);

            var busyIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                Color = FindResource<Color>("SecondaryThemeDark")
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            busyIndicator.SetBinding(IsVisibleProperty, "IsBusy");
            contactFormStack.Children.Add(busyIndicator);

            var sendingLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Text = Translate("SendingRequestIndicator"),
                TextColor = FindResource<Color>("SecondaryThemeDark"),
                VerticalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            sendingLabel.SetBinding(IsVisibleProperty, "IsBusy");
            contactFormStack.Children.Add(sendingLabel);

            btnSubmit = new Button { IsEnabled = false };
            btnSubmit.SetBinding(IsVisibleProperty, "IsBusy", converter: InverseBoolConverter.Instance);
            btnSubmit.Style = FindResource<Style>("BorderedButtonSecondaryLight");
            btnSubmit.Text = Translate("SubmitText");
            var submitTrigger = new MultiTrigger(typeof(Button));
            submitTrigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("SelectedItem", converter: FindResource<IValueConverter>("hasSelectedItem"), source: pickerEnquiry),
                Value = "true"
            });
            submitTrigger.Setters.Add(new Setter { Property = IsEnabledProperty, Value = true });
            btnSubmit.Triggers.Add(submitTrigger);
            contactFormStack.Children.Add(btnSubmit);

            mainGrid.Children.Add(contactFormStack);

            layoutActivityIndicator = new ActivityIndicatorPage
            {
                IsVisible = false,
                Scale = 0
            };
            Grid.SetRowSpan(layoutActivityIndicator, 6);
            mainGrid.Children.Add(layoutActivityIndicator);

            var scrollView = new ScrollView { Content = mainGrid };
            rootLayout.Children.Add(scrollView,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            Content = rootLayout;
        }

        /// <summary>
        /// Two columns: an auto-sized heading column and a star column that fills the rest.
        /// </summary>
        private Grid CreateDetailGrid()
        {
            var grid = new Grid
            {
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            return grid;
        }

        private Label CreateDetailHeading(string textKey)
        {
            var label = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = FindResource<Style>("LabelFieldHeadingStyle"),
                Text = Translate(textKey),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(label, 0);
            return label;
        }

        private Label CreateDetailValue()
        {
            return new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                Style = FindResource<Style>("LabelFieldValueStyle")
            };
        }

        /// <summary>
        /// Wraps the value label in a transparent, shadowless frame with a single-tap recognizer,
        /// so the whole frame area triggers the handler.
        /// </summary>
        private Frame CreateDetailFrame(Label valueLabel, EventHandler tappedHandler)
        {
            var frame = new Frame
            {
                BackgroundColor = Color.Transparent,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                OutlineColor = Color.Transparent
            };
            // Column 1 is the star column from CreateDetailGrid, so the value takes the remaining
            // width to the right of the heading.
            Grid.SetColumn(frame, 1);
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.Tapped += tappedHandler;
            frame.GestureRecognizers.Add(tap);
            frame.Content = valueLabel;
            return frame;
        }

        /// <summary>
        /// Looks in the page's own resources first, then falls back to the application resources. A
        /// key missing from both makes the indexer throw, and a value of another type fails the
        /// cast.
        /// </summary>
        private T FindResource<T>(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // Calls the markup extension directly, outside XAML, so no service provider exists and
            // null is passed.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        #endregion
    }

    public class ContactUsPageXaml : BaseContentPage<ContactUsViewModel>
    {
        #region Methods

        #region "User Events"

        protected void OnCallTapped(object sender, EventArgs e)
        {
            ViewModel.Call();
        }

        protected void OnEmailTapped(object sender, EventArgs e)
        {
            ViewModel.Email();
        }

        protected void OnWebsiteTapped(object sender, EventArgs e)
        {
            ViewModel.Browse();
        }

        protected void OnDescriptionTapped(object sender, EventArgs e)
        {
            // The editor may be null, so a tap then does nothing.
            ViewModel.DescriptionEditor?.Focus();
        }
       
        #endregion

        #endregion
    }
}
