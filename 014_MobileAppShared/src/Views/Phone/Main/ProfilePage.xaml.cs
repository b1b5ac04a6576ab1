/*
 * Builds the profile screen entirely in code. It shows a header with the current account, then
 * personal, payments, security and general sections of tappable items, with a loading spinner and
 * an account-selection bottom sheet layered in the same grid cell. Each item binds its tap by path
 * to a command on the view model. The view model opens the sheet by raising its interaction's
 * Requested event, which the page subscribes to whenever bindings update.
 */
using System.Diagnostics.CodeAnalysis;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Main;
using MobileApp.Shared.ViewControls.Profile;
using MobileApp.Shared.ViewControls.Profile.BottomSheet;
using MobileApp.Shared.ViewModels.Main;

namespace MobileApp.Shared.Views.Phone.Main;

/// <summary>
/// Represents the UI profile
/// </summary>
public partial class ProfilePage : BaseContentPage
{
    private StackLayout ContentContainer;
    private Spinner Spinner;
    private BottomSheetControl BstSubscriptionSelection;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProfilePage"/> class.
    /// </summary>
    /// <param name="viewModel">View model like MVVM to give access to the values and state of UI data and commands</param>
    public ProfilePage(ProfileViewModel viewModel)
    {
        // The layout and its bindings are built first, so assigning the view model next resolves
        // them all at once.
        InitializeComponent();
        BindingContext = viewModel;
    }

    /// <summary>
    /// The view model asks for the subscription sheet through its interaction.
    /// </summary>
    protected override void UpdateBindings()
    {
        base.UpdateBindings();
        if (BindingContext is ProfileViewModel model)
        {
            // Removing before adding keeps exactly one subscription even when UpdateBindings runs
            // repeatedly.
            model.OpenSubscriptionSelectionInteraction.Requested -= OnOpenSubscriptionSelection;
            model.OpenSubscriptionSelectionInteraction.Requested += OnOpenSubscriptionSelection;
        }
    }

    private async void OnOpenSubscriptionSelection(object sender, EventArgs e)
    {
        await BstSubscriptionSelection.OpenSheet();
    }

    /// <summary>
    /// Builds the page layout.
    /// </summary>
    [MemberNotNull(nameof(ContentContainer), nameof(Spinner), nameof(BstSubscriptionSelection))]
    private void InitializeComponent()
    {
        Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);
        Shell.SetNavBarIsVisible(this, false);

        var root = new Grid();
        root.SetValue(VisualElement.BackgroundColorProperty, Resource("Grey"));

        var scrollView = new ScrollView();
        Grid.SetRow(scrollView, 0);

        ContentContainer = new StackLayout { Spacing = 0 };

        // Header with the current subscription
        var header = new StackLayout { Spacing = 0 };
        header.SetValue(VisualElement.BackgroundColorProperty, Resource("White"));

        var pageHeader = new PageHeader();
        pageHeader.SetBinding(PageHeader.TitleProperty, Translate("tabbar_profile_title"));
        header.Children.Add(pageHeader);

        var messageControl = new MessageControl { Margin = new Thickness(16, 0, 16, 16) };
        header.Children.Add(messageControl);

        var subscriptionBorder = CreateSectionBorder(new Thickness(16, 0, 16, 16));

        var subscriptionGrid = new Grid
        {
            ColumnSpacing = 12,
            Padding = new Thickness(14, 16)
        };
        AutomationProperties.SetIsInAccessibleTree(subscriptionGrid, true);
        subscriptionGrid.SetBinding(SemanticProperties.DescriptionProperty, new Binding("AccessibilitySubscriptionDescription"));
        subscriptionGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
        subscriptionGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        subscriptionGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));

        var subscriptionTap = new TapGestureRecognizer();
        subscriptionTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ToSubscriptionSelectionCommand"));
        subscriptionGrid.GestureRecognizers.Add(subscriptionTap);

        var outerCircle = new Ellipse
        {
            WidthRequest = 36,
            HeightRequest = 36,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        outerCircle.SetValue(Shape.FillProperty, Resource("Neutral-200"));
        subscriptionGrid.Children.Add(outerCircle);

        var innerCircle = new Ellipse
        {
            WidthRequest = 32,
            HeightRequest = 32,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        innerCircle.SetValue(Shape.FillProperty, Resource("White"));
        subscriptionGrid.Children.Add(innerCircle);

        var profilePicture = new Image
        {
            WidthRequest = 32,
            HeightRequest = 32
        };
        Grid.SetColumn(profilePicture, 0);
        profilePicture.SetBinding(Image.SourceProperty,
            new Binding("ProfileManager.Profile", converter: Resource("ProfilePictureConverter") as IValueConverter));
        profilePicture.SetBinding(View.HorizontalOptionsProperty,
            new Binding("ProfileManager.Profile", converter: Resource("ProfilePictureOptionsConverter") as IValueConverter));
        profilePicture.SetBinding(View.VerticalOptionsProperty,
            new Binding("ProfileManager.Profile", converter: Resource("ProfilePictureOptionsConverter") as IValueConverter));
        profilePicture.SetBinding(VisualElement.ClipProperty,
            new Binding("ProfileManager.Profile", converter: Resource("ProfilePictureClipConverter") as IValueConverter, converterParameter: "16"));
        subscriptionGrid.Children.Add(profilePicture);

        var accountNameLabel = new Label
        {
            FontSize = 18,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        Grid.SetColumn(accountNameLabel, 1);
        accountNameLabel.SetBinding(Label.TextProperty, new Binding("UserAccountName"));
        accountNameLabel.SetValue(Label.TextColorProperty, Resource("Neutral-900"));
        accountNameLabel.SetValue(Label.FontFamilyProperty, Resource("Mulish-700"));
        subscriptionGrid.Children.Add(accountNameLabel);

        var replaceIcon = new TintedImage
        {
            HeightRequest = 16,
            WidthRequest = 16,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        Grid.SetColumn(replaceIcon, 2);
        replaceIcon.SetValue(Image.SourceProperty, ImageSource.FromFile("icon_replace"));
        replaceIcon.SetValue(TintedImage.TintColorProperty, Resource("Neutral-700"));
        replaceIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasMultipleSubscriptions"));
        subscriptionGrid.Children.Add(replaceIcon);

        subscriptionBorder.Content = subscriptionGrid;
        header.Children.Add(subscriptionBorder);

        var headerRule = new RuleControl();
        headerRule.SetValue(VisualElement.BackgroundColorProperty, Resource("Neutral-200"));
        header.Children.Add(headerRule);

        ContentContainer.Children.Add(header);

        // Personal section
        ContentContainer.Children.Add(CreateSectionTitle("profile_overview_section_personal"));

        var personalBorder = CreateSectionBorder(new Thickness(16, 0));
        var personalItems = new VerticalStackLayout();

        var personalDataItem = new ProfileItemControl();
        personalDataItem.SetBinding(ProfileItemControl.TextProperty, Translate("profile_overview_section_personal_personal_data"));
        personalDataItem.SetDynamicResource(ProfileItemControl.IconSourceProperty, "IconProfileGradient");
        personalDataItem.SetBinding(ProfileItemControl.CommandProperty, new Binding("ToPersonalDataCommand"));
        personalItems.Children.Add(personalDataItem);
        personalItems.Children.Add(CreateRule());

        var familyItem = CreateItem("profile_overview_section_personal_family", "icon_family", "ExampleCommand");
        familyItem.IsVisible = false;
        personalItems.Children.Add(familyItem);

        var familyRule = CreateRule();
        familyRule.IsVisible = false;
        personalItems.Children.Add(familyRule);

        personalItems.Children.Add(CreateItem("profile_overview_section_personal_beneficiaries", "icon_parent", "ToBeneficiariesCommand"));
        personalItems.Children.Add(CreateRule());
        personalItems.Children.Add(CreateItem("profile_overview_section_personal_communication", "icon_mail", "ToCommunicationPreferencesCommand"));

        personalBorder.Content = personalItems;
        ContentContainer.Children.Add(personalBorder);

        // Payments section
        ContentContainer.Children.Add(CreateSectionTitle("profile_overview_section_payments"));

        var paymentsBorder = CreateSectionBorder(new Thickness(16, 0));
        var paymentsItems = new VerticalStackLayout();

        paymentsItems.Children.Add(CreateItem("profile_overview_section_payments_limits", "icon_account_cards", "ToLimitsCommand"));

        var instantPaymentRule = CreateRule();
        instantPaymentRule.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("IsProfessionalSubscription", converter: Resource("BoolInvertConverter") as IValueConverter));
        paymentsItems.Children.Add(instantPaymentRule);

        var instantPaymentItem = CreateItem("profile_overview_section_payments_instant_payments", "icon_instant_payment", "ToInstantPaymentCommand");
        instantPaymentItem.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("IsProfessionalSubscription", converter: Resource("BoolInvertConverter") as IValueConverter));
        paymentsItems.Children.Add(instantPaymentItem);

        var bankSwitchRule = CreateRule();
        bankSwitchRule.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBankSwitchEnabled"));
        paymentsItems.Children.Add(bankSwitchRule);

        var bankSwitchItem = CreateItem("bank_switch", "icon_bank_switch", "ToBankSwitchCommand");
        bankSwitchItem.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBankSwitchEnabled"));
        paymentsItems.Children.Add(bankSwitchItem);

        paymentsBorder.Content = paymentsItems;
        ContentContainer.Children.Add(paymentsBorder);

        // Security section
        ContentContainer.Children.Add(CreateSectionTitle("profile_overview_section_security"));

        var securityBorder = CreateSectionBorder(new Thickness(16, 0));
        var securityItems = new VerticalStackLayout();

        securityItems.Children.Add(CreateItem("profile_overview_section_security_change_pin_code", "icon_lock", "ToChangePasswordCommand"));
        securityItems.Children.Add(CreateRule());

        var biometricsItem = new ProfileItemControl();
        biometricsItem.SetBinding(ProfileItemControl.TextProperty, new Binding("BiometricDescription"));
        biometricsItem.SetValue(ProfileItemControl.IconSourceProperty, "icon_touch_id");
        biometricsItem.SetBinding(ProfileItemControl.CommandProperty, new Binding("ToBiometricsCommand"));
        securityItems.Children.Add(biometricsItem);
        securityItems.Children.Add(CreateRule());

        securityItems.Children.Add(CreateItem("profile_overview_section_security_block_installation", "icon_phone_x", "ToBlockInstallationCommand"));
        securityItems.Children.Add(CreateRule());

        var fraudItem = CreateItem("profile_overview_section_security_fraud", "icon_stop_x", "ToFraudCommand");
        fraudItem.SetBinding(ProfileItemControl.DescriptionProperty, Translate("profile_overview_section_security_fraud_description"));
        securityItems.Children.Add(fraudItem);

        securityBorder.Content = securityItems;
        ContentContainer.Children.Add(securityBorder);

        // General section
        ContentContainer.Children.Add(CreateSectionTitle("profile_overview_section_general"));

        var generalBorder = CreateSectionBorder(new Thickness(16, 0, 16, 16));
        var generalItems = new VerticalStackLayout();

        generalItems.Children.Add(CreateItem("profile_overview_section_general_app_info", "icon_info", "ToAppInfoCommand"));
        generalItems.Children.Add(CreateRule());
        generalItems.Children.Add(CreateItem("profile_overview_section_general_legal", "icon_account_statements", "ToLegalInfoCommand"));
        generalItems.Children.Add(CreateRule());
        generalItems.Children.Add(CreateItem("profile_overview_section_general_rate", "icon_star", "ToAppRatingCommand"));

        generalBorder.Content = generalItems;
        ContentContainer.Children.Add(generalBorder);

        scrollView.Content = ContentContainer;
        root.Children.Add(scrollView);

        Spinner = new Spinner
        {
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        Grid.SetRow(Spinner, 0);
        Spinner.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));
        root.Children.Add(Spinner);

        BstSubscriptionSelection = new BottomSheetControl();
        BstSubscriptionSelection.SetValue(BottomSheetControl.SheetContentProperty, new UserAccountSelectionControl());
        root.Children.Add(BstSubscriptionSelection);

        Content = root;
    }

    private static Label CreateSectionTitle(string textKey)
    {
        var label = new Label
        {
            FontSize = 18,
            Margin = new Thickness(16, 24, 16, 12)
        };
        // The text is a binding from the translate extension rather than a fixed string.
        label.SetBinding(Label.TextProperty, Translate(textKey));
        label.SetValue(Label.TextColorProperty, Resource("Neutral-900"));
        label.SetValue(Label.FontFamilyProperty, Resource("Mulish-700"));
        return label;
    }

    private static Border CreateSectionBorder(Thickness margin)
    {
        var border = new Border
        {
            StrokeThickness = 1,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            Margin = margin
        };
        // Resources that are missing come back as null, so the stroke and background fall back to
        // unset values.
        border.SetValue(Border.StrokeProperty, Resource("Neutral-200"));
        border.SetValue(VisualElement.BackgroundColorProperty, Resource("White"));
        return border;
    }

    private static RuleControl CreateRule()
    {
        var rule = new RuleControl();
        rule.SetValue(BoxView.ColorProperty, Resource("Neutral-200"));
        return rule;
    }

    private static ProfileItemControl CreateItem(string textKey, string iconSource, string commandPath)
    {
        var item = new ProfileItemControl();
        item.SetBinding(ProfileItemControl.TextProperty, Translate(textKey));
        item.SetValue(ProfileItemControl.IconSourceProperty, iconSource);
        // The path is resolved against the page's view model, for example "ToLimitsCommand"; a
        // path that matches no property leaves the item without a command and raises no error.
        item.SetBinding(ProfileItemControl.CommandProperty, new Binding(commandPath));
        return item;
    }

    private static BindingBase Translate(string key) =>
        new TranslateExtension { Text = key }.ProvideValue(null!);

    /// <summary>
    /// Returns null when there is no running application or the key is absent.
    /// </summary>
    private static object? Resource(string key) =>
        Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) ? value : null;
}
