/*
 * Builds the request-new-PIN page in code: a grid with a scrolling header, delivery address and
 * card details, a divider and a request button, all bound to the binding context, overlaid by a
 * confirmation bottom sheet.
 */
using MobileApp.Shared.ViewControls.Card.BottomSheet;
using System.Diagnostics.CodeAnalysis;
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.Views.Phone.Cards.Details.Actions;

public partial class RequestNewPinPage : BaseContentPage
{
    private Grid ContentContainer;
    private BottomSheetControl BstNewPinConfirmation;

    /// <summary>
    /// Registers both named controls in the page's name scope before assigning the fields.
    /// </summary>
    [MemberNotNull(nameof(ContentContainer))]
    [MemberNotNull(nameof(BstNewPinConfirmation))]
    private void InitializeComponent()
    {
        var contentContainer = new Grid { RowSpacing = 0 };
        var newPinConfirmationSheet = new BottomSheetControl();

        var nameScope = Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) ?? new Microsoft.Maui.Controls.Internals.NameScope();
        Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);
        nameScope.RegisterName("ContentContainer", contentContainer);
        if (contentContainer.StyleId == null)
        {
            contentContainer.StyleId = "ContentContainer";
        }
        nameScope.RegisterName("BstNewPinConfirmation", newPinConfirmationSheet);
        if (newPinConfirmationSheet.StyleId == null)
        {
            newPinConfirmationSheet.StyleId = "BstNewPinConfirmation";
        }
        ContentContainer = contentContainer;
        BstNewPinConfirmation = newPinConfirmationSheet;

        SetValue(Shell.BackgroundColorProperty, FindResource("White"));
        SetValue(Shell.ForegroundColorProperty, FindResource("Black"));
        SetValue(Shell.TitleColorProperty, FindResource("Black"));
        SetValue(Shell.NavBarHasShadowProperty, false);
        SetDynamicResource(StatusBarColorProperty, "White");
        SetValue(IsDarkStatusBarProperty, false);
        SetBinding(Page.TitleProperty, Translate("card_detail_request_pin"));

        contentContainer.RowDefinitions.Add(new RowDefinition(GridLength.Star));
        contentContainer.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        contentContainer.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

        var scrollView = new ScrollView();
        Grid.SetRow(scrollView, 0);

        var scrollContent = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Spacing = 0,
        };
        scrollContent.SetValue(VisualElement.BackgroundColorProperty, FindResource("Grey"));

        // Header with icon, title, message and info box
        var headerSection = new StackLayout
        {
            Spacing = 8,
            Padding = new Thickness(16),
            Orientation = StackOrientation.Vertical,
        };
        headerSection.SetValue(VisualElement.BackgroundColorProperty, FindResource("White"));

        var iconGrid = new Grid
        {
            WidthRequest = 80,
            HeightRequest = 80,
            HorizontalOptions = LayoutOptions.Center,
        };

        var outerCircle = new Ellipse
        {
            WidthRequest = 80,
            HeightRequest = 80,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
        };
        outerCircle.SetValue(Shape.FillProperty, FindResource("Neutral-200"));
        iconGrid.Children.Add(outerCircle);

        var innerCircle = new Ellipse
        {
            WidthRequest = 76,
            HeightRequest = 76,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
        };
        innerCircle.SetValue(Shape.FillProperty, FindResource("White"));
        iconGrid.Children.Add(innerCircle);

        var iconImage = new Image
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
        };
        iconImage.SetDynamicResource(Image.SourceProperty, "IconCalculatorGradient");
        iconGrid.Children.Add(iconImage);
        headerSection.Children.Add(iconGrid);

        var titleLabel = new Label
        {
            FontSize = 16,
            HorizontalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
        };
        titleLabel.SetBinding(Label.TextProperty, Translate("card_request_pincode_anew"));
        titleLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-600"));
        titleLabel.SetValue(Label.TextColorProperty, FindResource("Black"));
        headerSection.Children.Add(titleLabel);

        headerSection.Children.Add(new MessageControl());

        var infoBorder = new Border
        {
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8, 8, 8, 8) },
            Margin = new Thickness(0, 8),
        };
        infoBorder.SetValue(VisualElement.BackgroundColorProperty, FindResource("Secondary-100"));

        var infoLayout = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Spacing = 12,
            Margin = new Thickness(12),
        };

        var infoIcon = new TintedImage
        {
            Source = ImageSource.FromFile("icon_info"),
            VerticalOptions = LayoutOptions.Start,
        };
        infoIcon.SetValue(TintedImage.TintColorProperty, FindResource("Secondary-600"));
        infoLayout.Children.Add(infoIcon);

        var infoLabel = new Label
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            FontSize = 14,
        };
        infoLabel.SetBinding(Label.TextProperty, new Binding("InfoText"));
        infoLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-600"));
        infoLabel.SetValue(Label.TextColorProperty, FindResource("Neutral-700"));
        infoLayout.Children.Add(infoLabel);

        infoBorder.Content = infoLayout;
        headerSection.Children.Add(infoBorder);
        scrollContent.Children.Add(headerSection);

        var headerRule = new RuleControl();
        headerRule.SetValue(VisualElement.BackgroundColorProperty, FindResource("Neutral-200"));
        scrollContent.Children.Add(headerRule);

        var addressTopRule = new RuleControl { Margin = new Thickness(0, 24, 0, 0) };
        addressTopRule.SetValue(VisualElement.BackgroundColorProperty, FindResource("Neutral-200"));
        scrollContent.Children.Add(addressTopRule);

        // Address the new PIN is sent to
        var addressSection = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Spacing = 8,
            Padding = new Thickness(16),
        };
        addressSection.SetValue(VisualElement.BackgroundColorProperty, FindResource("White"));

        var sentToLabel = new Label { FontSize = 15 };
        sentToLabel.SetBinding(Label.TextProperty, Translate("card_new_pincode_sent_to"));
        sentToLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
        sentToLabel.SetValue(Label.TextColorProperty, FindResource("Black"));
        addressSection.Children.Add(sentToLabel);

        var addressBorder = new Border
        {
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8, 8, 8, 8) },
            StrokeThickness = 1,
        };
        addressBorder.SetValue(Border.StrokeProperty, FindResource("Neutral-200"));
        addressBorder.SetValue(VisualElement.BackgroundColorProperty, FindResource("White"));
        addressBorder.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        addressBorder.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap"));

        var addressDescription = new MultiBinding
        {
            Converter = (IMultiValueConverter)FindResource("StringConcatenateMultiValueConverter"),
        };
        addressDescription.Bindings.Add(new Binding("NewCardAndPinManager.AddressLine1"));
        addressDescription.Bindings.Add(new Binding("NewCardAndPinManager.AddressLine2"));
        addressBorder.SetBinding(SemanticProperties.DescriptionProperty, addressDescription);

        var addressGrid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 0,
            Padding = new Thickness(12),
        };
        addressGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        addressGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        addressGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
        addressGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

        var houseIcon = new TintedImage
        {
            Margin = new Thickness(2, 0, 14, 0),
            Source = ImageSource.FromFile("icon_house"),
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.CenterAndExpand,
        };
        Grid.SetRow(houseIcon, 0);
        Grid.SetRowSpan(houseIcon, 2);
        Grid.SetColumn(houseIcon, 0);
        houseIcon.SetDynamicResource(TintedImage.TintColorProperty, "Primary-600");
        addressGrid.Children.Add(houseIcon);

        var addressLine1Label = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 18,
            LineBreakMode = LineBreakMode.WordWrap,
        };
        addressLine1Label.SetBinding(Label.TextProperty, new Binding("NewCardAndPinManager.AddressLine1"));
        Grid.SetRow(addressLine1Label, 0);
        Grid.SetColumn(addressLine1Label, 1);
        addressLine1Label.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
        addressLine1Label.SetValue(Label.TextColorProperty, FindResource("Neutral-900"));
        addressGrid.Children.Add(addressLine1Label);

        var addressLine2Label = new Label
        {
            FontSize = 12,
            LineBreakMode = LineBreakMode.WordWrap,
        };
        addressLine2Label.SetBinding(Label.TextProperty, new Binding("NewCardAndPinManager.AddressLine2"));
        Grid.SetRow(addressLine2Label, 1);
        Grid.SetColumn(addressLine2Label, 1);
        addressLine2Label.SetValue(Label.FontFamilyProperty, FindResource("Mulish-600"));
        addressLine2Label.SetValue(Label.TextColorProperty, FindResource("Neutral-700"));
        addressGrid.Children.Add(addressLine2Label);

        addressBorder.Content = addressGrid;
        addressSection.Children.Add(addressBorder);
        scrollContent.Children.Add(addressSection);

        var addressBottomRule = new RuleControl();
        addressBottomRule.SetValue(VisualElement.BackgroundColorProperty, FindResource("Neutral-200"));
        scrollContent.Children.Add(addressBottomRule);

        var detailsTopRule = new RuleControl { Margin = new Thickness(0, 24, 0, 0) };
        detailsTopRule.SetValue(VisualElement.BackgroundColorProperty, FindResource("Neutral-200"));
        scrollContent.Children.Add(detailsTopRule);

        // Card details
        var detailsSection = new StackLayout
        {
            Spacing = 0,
            Padding = new Thickness(16),
            Orientation = StackOrientation.Vertical,
        };
        detailsSection.SetValue(VisualElement.BackgroundColorProperty, FindResource("White"));

        var detailsLabel = new Label
        {
            FontSize = 15,
            Margin = new Thickness(0, 0, 0, 8),
        };
        detailsLabel.SetBinding(Label.TextProperty, Translate("card_details"));
        detailsLabel.SetValue(Label.FontFamilyProperty, FindResource("Mulish-700"));
        detailsLabel.SetValue(Label.TextColorProperty, FindResource("Black"));
        detailsSection.Children.Add(detailsLabel);

        var holderContainer = new ExtendedContentView();
        holderContainer.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(8, 8, 0, 0));
        holderContainer.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
        holderContainer.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1));
        holderContainer.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
        holderContainer.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);

        var holderValue = new LabelValueControl();
        holderValue.SetValue(LabelValueControl.IsSelectableProperty, true);
        holderValue.SetBinding(LabelValueControl.LabelTextProperty, Translate("card_holder"));
        holderValue.SetBinding(LabelValueControl.ValueTextProperty, new Binding("NewCardAndPinManager.Card.Name"));
        holderValue.SetValue(LabelValueControl.BackgroundColorProperty, FindResource("White"));
        holderContainer.Content = holderValue;
        detailsSection.Children.Add(holderContainer);

        var accountContainer = new ExtendedContentView();
        accountContainer.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(0, 0, 8, 8));
        accountContainer.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1, 0, 1, 1));
        accountContainer.SetValue(ExtendedContentView.BorderColorProperty, FindResource("Neutral-200"));
        accountContainer.SetValue(ExtendedContentView.ContentBackgroundColorProperty, FindResource("White"));
        accountContainer.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);

        var accountValue = new LabelValueControl();
        accountValue.SetValue(LabelValueControl.IsSelectableProperty, true);
        accountValue.SetBinding(LabelValueControl.LabelTextProperty, Translate("card_coupled_to"));
        accountValue.SetBinding(
            LabelValueControl.ValueTextProperty,
            new Binding(
                "NewCardAndPinManager.Account.BankAccountNumberIban",
                converter: (IValueConverter)FindResource("IbanAccountToStringConverter")));
        accountValue.SetValue(LabelValueControl.BackgroundColorProperty, FindResource("White"));
        accountContainer.Content = accountValue;
        detailsSection.Children.Add(accountContainer);

        scrollContent.Children.Add(detailsSection);

        var detailsBottomRule = new RuleControl { Margin = new Thickness(0, 0, 0, 12) };
        detailsBottomRule.SetValue(VisualElement.BackgroundColorProperty, FindResource("Neutral-200"));
        scrollContent.Children.Add(detailsBottomRule);

        scrollView.Content = scrollContent;
        contentContainer.Children.Add(scrollView);

        var buttonRule = new RuleControl();
        Grid.SetRow(buttonRule, 1);
        buttonRule.SetValue(BoxView.ColorProperty, FindResource("Neutral-200"));
        contentContainer.Children.Add(buttonRule);

        var requestButton = new BackgroundImageButton { HorizontalOptions = LayoutOptions.Fill };
        Grid.SetRow(requestButton, 2);
        requestButton.SetBinding(BackgroundImageButton.TextProperty, new Binding("RequestText"));
        requestButton.SetBinding(BackgroundImageButton.IsLoadingProperty, new Binding("NewCardAndPinManager.IsBusy"));
        requestButton.SetBinding(BackgroundImageButton.CommandProperty, new Binding("RequestPinCommand"));
        requestButton.SetBinding(View.MarginProperty, new Binding("NewCardAndPinManager.MarginHack"));
        contentContainer.Children.Add(requestButton);

        var rootGrid = new Grid();
        rootGrid.Children.Add(contentContainer);

        newPinConfirmationSheet.ContentHeight = 300;
        newPinConfirmationSheet.SetValue(BottomSheetControl.SheetContentProperty, new NewPinConfirmationControl());
        rootGrid.Children.Add(newPinConfirmationSheet);

        Content = rootGrid;
    }

    private static object? FindResource(string key)
    {
        // Yields null when there is no current application or the key is missing.
        var resources = Application.Current?.Resources;
        return resources != null && resources.TryGetValue(key, out var value) ? value : null;
    }

    private static BindingBase Translate(string key)
    {
        // Wraps the localization key in a TranslateExtension and returns the binding it provides.
        return new TranslateExtension { Text = key }.ProvideValue(null!);
    }
}
