/*
 * Builds the registration page in code. An intro note sits above two bordered number entries,
 * bound two-way to the RegistrationManager numbers, and each entry has a warning row shown only
 * while its validation message is non-empty. A customer-service card follows, and the Next button
 * stays below the scrolling content. Both entries send NumberChanged to the same handler.
 */
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Localization;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Registration;

namespace MobileApp.Shared.Views.Phone.Registration;

public partial class RegistrationNumbersPage : BaseContentPage
{
    /// <summary>
    /// The background and stroke colours of this card follow SubscriptionNumberValidationMessage.
    /// </summary>
    private Border SubscriptionNumber;
    private Border InstallationNumber;

    /// <summary>
    /// Resource returns null for a missing key, so a converter lookup that misses gives a binding
    /// without a converter instead of an error.
    /// </summary>
    private void InitializeComponent()
    {
        SetDynamicResource(BaseContentPage.StatusBarColorProperty, "Primary-600");
        SetValue(BaseContentPage.IsDarkStatusBarProperty, true);
        SetBinding(Page.TitleProperty, Translate("registration_flow_numbers_name"));

        var root = new Grid
        {
            RowSpacing = 0,
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Star },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            }
        };

        var scrollView = new ScrollView();
        Grid.SetRow(scrollView, 0);

        var content = new StackLayout { Spacing = 0, Padding = new Thickness(16) };
        content.SetValue(VisualElement.BackgroundColorProperty, Resource("White"));

        // Introduction
        var infoBorder = new Border
        {
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            StrokeThickness = 1,
            Margin = new Thickness(0, 0, 0, 16)
        };
        infoBorder.SetValue(Border.StrokeProperty, Resource("Neutral-200"));
        infoBorder.SetValue(VisualElement.BackgroundColorProperty, Resource("White"));

        var infoLabel = new Label { FontSize = 14, Margin = new Thickness(12) };
        infoLabel.SetBinding(Label.TextProperty, Translate("registration_flow_numbers_info"));
        infoLabel.SetValue(Label.FontFamilyProperty, Resource("Mulish-600"));
        infoLabel.SetValue(Label.TextColorProperty, Resource("Neutral-700"));
        infoBorder.Content = infoLabel;
        content.Children.Add(infoBorder);

        // Subscription number
        SubscriptionNumber = new Border
        {
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            StrokeThickness = 2
        };
        SubscriptionNumber.SetBinding(VisualElement.BackgroundColorProperty,
            new Binding("SubscriptionNumberValidationMessage", converter: (IValueConverter)Resource("ValidationMessageToColorConverter")));
        SubscriptionNumber.SetBinding(Border.StrokeProperty,
            new Binding("SubscriptionNumberValidationMessage", converter: (IValueConverter)Resource("ValidationMessageToBorderColorConverter")));
        SubscriptionNumber.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        SubscriptionNumber.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap_to_edit"));
        SubscriptionNumber.SetBinding(SemanticProperties.DescriptionProperty, new MultiBinding
        {
            Converter = (IMultiValueConverter)Resource("StringConcatenateMultiValueConverter"),
            Bindings =
            {
                new Binding(Binding.SelfPath, source: AppResources.registration_subscription_number),
                new Binding("RegistrationManager.SubscriptionNumber")
            }
        });

        var subscriptionStack = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Spacing = 4,
            Padding = new Thickness(12)
        };

        var subscriptionLabel = new Label { FontAttributes = FontAttributes.Bold, FontSize = 14 };
        subscriptionLabel.SetBinding(Label.TextProperty, Translate("registration_subscription_number"));
        subscriptionLabel.SetValue(Label.FontFamilyProperty, Resource("Mulish-700"));
        subscriptionLabel.SetValue(Label.TextColorProperty, Resource("Neutral-700"));
        subscriptionStack.Children.Add(subscriptionLabel);

        var subscriptionEntry = new RegistrationNumberEntryControl();
        subscriptionEntry.SetBinding(Entry.TextProperty, new Binding("RegistrationManager.SubscriptionNumber", BindingMode.TwoWay));
        subscriptionEntry.SetBinding(Entry.PlaceholderProperty, new Binding("PlaceholderSubscriptionNumber"));
        subscriptionEntry.SetValue(RegistrationNumberEntryControl.FormatTypeProperty, "Subscription");
        subscriptionEntry.NumberChanged += NumberChanged;
        subscriptionStack.Children.Add(subscriptionEntry);

        SubscriptionNumber.Content = subscriptionStack;
        content.Children.Add(SubscriptionNumber);

        var subscriptionValidation = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 4,
            Margin = new Thickness(0, 12, 0, 0)
        };
        subscriptionValidation.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("SubscriptionNumberValidationMessage", converter: (IValueConverter)Resource("StringIsNullOrEmptyToBoolConverterInverted")));

        var subscriptionWarningIcon = new TintedImage { Source = ImageSource.FromFile("icon_warning") };
        subscriptionWarningIcon.SetValue(TintedImage.TintColorProperty, Resource("Error-600"));
        subscriptionValidation.Children.Add(subscriptionWarningIcon);

        var subscriptionValidationLabel = new Label { FontAttributes = FontAttributes.Bold, FontSize = 14 };
        subscriptionValidationLabel.SetBinding(Label.TextProperty, new Binding("SubscriptionNumberValidationMessage"));
        subscriptionValidationLabel.SetValue(Label.FontFamilyProperty, Resource("Mulish-700"));
        subscriptionValidationLabel.SetValue(Label.TextColorProperty, Resource("Error-600"));
        subscriptionValidation.Children.Add(subscriptionValidationLabel);

        content.Children.Add(subscriptionValidation);

        // Installation number
        InstallationNumber = new Border
        {
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            StrokeThickness = 2,
            Margin = new Thickness(0, 12, 0, 0)
        };
        InstallationNumber.SetBinding(VisualElement.BackgroundColorProperty,
            new Binding("InstallationNumberValidationMessage", converter: (IValueConverter)Resource("ValidationMessageToColorConverter")));
        InstallationNumber.SetBinding(Border.StrokeProperty,
            new Binding("InstallationNumberValidationMessage", converter: (IValueConverter)Resource("ValidationMessageToBorderColorConverter")));
        InstallationNumber.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        InstallationNumber.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap_to_edit"));
        InstallationNumber.SetBinding(SemanticProperties.DescriptionProperty, new MultiBinding
        {
            Converter = (IMultiValueConverter)Resource("StringConcatenateMultiValueConverter"),
            Bindings =
            {
                new Binding(Binding.SelfPath, source: AppResources.registration_installation_number),
                new Binding("RegistrationManager.InstallationNumber")
            }
        });

        var installationStack = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Spacing = 4,
            Padding = new Thickness(12)
        };

        var installationLabel = new Label { FontAttributes = FontAttributes.Bold, FontSize = 14 };
        installationLabel.SetBinding(Label.TextProperty, Translate("registration_installation_number"));
        installationLabel.SetValue(Label.FontFamilyProperty, Resource("Mulish-700"));
        installationLabel.SetValue(Label.TextColorProperty, Resource("Neutral-700"));
        installationStack.Children.Add(installationLabel);

        var installationEntry = new RegistrationNumberEntryControl();
        installationEntry.SetBinding(Entry.TextProperty, new Binding("RegistrationManager.InstallationNumber", BindingMode.TwoWay));
        installationEntry.SetBinding(Entry.PlaceholderProperty, new Binding("PlaceholderInstallationNumber"));
        installationEntry.SetValue(RegistrationNumberEntryControl.FormatTypeProperty, "Installation");
        installationEntry.NumberChanged += NumberChanged;
        installationStack.Children.Add(installationEntry);

        InstallationNumber.Content = installationStack;
        content.Children.Add(InstallationNumber);

        var installationValidation = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 4,
            Margin = new Thickness(0, 12, 0, 0)
        };
        installationValidation.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("InstallationNumberValidationMessage", converter: (IValueConverter)Resource("StringIsNullOrEmptyToBoolConverterInverted")));

        var installationWarningIcon = new TintedImage { Source = ImageSource.FromFile("icon_warning") };
        installationWarningIcon.SetValue(TintedImage.TintColorProperty, Resource("Error-600"));
        installationValidation.Children.Add(installationWarningIcon);

        var installationValidationLabel = new Label { FontAttributes = FontAttributes.Bold, FontSize = 14 };
        installationValidationLabel.SetBinding(Label.TextProperty, new Binding("InstallationNumberValidationMessage"));
        installationValidationLabel.SetValue(Label.FontFamilyProperty, Resource("Mulish-700"));
        installationValidationLabel.SetValue(Label.TextColorProperty, Resource("Error-600"));
        installationValidation.Children.Add(installationValidationLabel);

        content.Children.Add(installationValidation);

        var separator = new RuleControl { Margin = new Thickness(0, 16) };
        separator.SetValue(VisualElement.BackgroundColorProperty, Resource("Neutral-200"));
        content.Children.Add(separator);

        // Customer service
        var helpBorder = new Border
        {
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            Padding = new Thickness(0)
        };
        helpBorder.SetValue(VisualElement.BackgroundColorProperty, Resource("Secondary-100"));

        var helpGrid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 0,
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star }
            }
        };

        var helpIcon = new TintedImage
        {
            Source = ImageSource.FromFile("icon_info"),
            VerticalOptions = LayoutOptions.Start,
            Margin = new Thickness(12, 12, 12, 0)
        };
        Grid.SetRow(helpIcon, 0);
        Grid.SetColumn(helpIcon, 0);
        helpIcon.SetValue(TintedImage.TintColorProperty, Resource("Secondary-600"));
        helpGrid.Children.Add(helpIcon);

        var helpTitle = new Label { Margin = new Thickness(0, 12, 12, 1), FontSize = 15 };
        Grid.SetRow(helpTitle, 0);
        Grid.SetColumn(helpTitle, 1);
        helpTitle.SetValue(Label.FontFamilyProperty, Resource("Mulish-700"));
        helpTitle.SetValue(Label.TextColorProperty, Resource("Black"));
        helpTitle.SetBinding(Label.TextProperty, Translate("registration_code_not_working"));
        helpGrid.Children.Add(helpTitle);

        var helpText = new Label { Margin = new Thickness(0, 1, 12, 12), FontSize = 14 };
        Grid.SetRow(helpText, 1);
        Grid.SetColumn(helpText, 1);
        helpText.SetBinding(Label.TextProperty, Translate("general_contact_customer_service"));
        helpText.SetValue(Label.FontFamilyProperty, Resource("Mulish-600"));
        helpText.SetValue(Label.TextColorProperty, Resource("Neutral-700"));
        helpGrid.Children.Add(helpText);

        var helpSeparator = new RuleControl();
        Grid.SetRow(helpSeparator, 2);
        Grid.SetColumn(helpSeparator, 0);
        Grid.SetColumnSpan(helpSeparator, 2);
        helpSeparator.SetValue(VisualElement.BackgroundColorProperty, Resource("Neutral-200"));
        helpGrid.Children.Add(helpSeparator);

        var contactLink = new StackLayout
        {
            Margin = new Thickness(12),
            HorizontalOptions = LayoutOptions.Center,
            Orientation = StackOrientation.Horizontal,
            Spacing = 12
        };
        Grid.SetRow(contactLink, 3);
        Grid.SetColumn(contactLink, 0);
        Grid.SetColumnSpan(contactLink, 2);

        var contactTap = new TapGestureRecognizer();
        contactTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ContactCommand"));
        contactLink.GestureRecognizers.Add(contactTap);

        var contactLabel = new Label { FontSize = 14 };
        contactLabel.SetValue(Label.FontFamilyProperty, Resource("Mulish-700"));
        contactLabel.SetValue(Label.TextColorProperty, Resource("Secondary-700"));
        contactLabel.SetBinding(Label.TextProperty, Translate("general_contact"));
        contactLink.Children.Add(contactLabel);

        var contactIcon = new TintedImage { Source = ImageSource.FromFile("icon_arrow_right") };
        contactIcon.SetValue(TintedImage.TintColorProperty, Resource("Secondary-600"));
        contactLink.Children.Add(contactIcon);

        helpGrid.Children.Add(contactLink);
        helpBorder.Content = helpGrid;
        content.Children.Add(helpBorder);

        scrollView.Content = content;
        root.Children.Add(scrollView);

        var footerRule = new RuleControl();
        Grid.SetRow(footerRule, 1);
        footerRule.SetValue(BoxView.ColorProperty, Resource("Neutral-200"));
        root.Children.Add(footerRule);

        var nextButton = new BackgroundImageButton
        {
            Margin = new Thickness(12, 8),
            HorizontalOptions = LayoutOptions.Fill
        };
        Grid.SetRow(nextButton, 2);
        nextButton.SetBinding(BackgroundImageButton.TextProperty, Translate("general_next"));
        nextButton.SetBinding(BackgroundImageButton.IsLoadingProperty, new Binding("IsLoading"));
        nextButton.SetBinding(BackgroundImageButton.CommandProperty, new Binding("ConfirmCommand"));
        root.Children.Add(nextButton);

        Content = root;
    }

    /// <summary>
    /// Passes null as the service provider, so the translate extension must build its binding
    /// without needing any XAML parse context.
    /// </summary>
    private static BindingBase Translate(string key) =>
        new TranslateExtension { Text = key }.ProvideValue(null);

    /// <summary>
    /// Looks in the page's own resources first, then the application's; a missing key yields null.
    /// </summary>
    private object Resource(string key) =>
        Resources.TryGetValue(key, out var value) || (Application.Current?.Resources.TryGetValue(key, out value) ?? false)
            ? value
            : null;
}
