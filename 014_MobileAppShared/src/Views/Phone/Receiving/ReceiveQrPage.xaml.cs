/*
 * Builds the receive-payment page in code: a card with the QR code, amount, beneficiary and
 * statement, a share footer and a cancel-confirmation bottom sheet. Each changing value is bound
 * to the view model's ReceiveManager, so whether the spinners, scanned overlay and account or card
 * rows show follows its state.
 */
using System.Diagnostics.CodeAnalysis;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewControls.Bancontact;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Payment.BottomSheet;
using MobileApp.Shared.ViewModels.Receiving;

namespace MobileApp.Shared.Views.Phone.Receiving;

public partial class ReceiveQrPage : BaseContentPage
{
    private Grid ContentContainer;
    private BottomSheetControl BstCancelConfirmation;

    public ReceiveQrPage(ReceiveQrViewModel viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;
    }

    /// <summary>
    /// MemberNotNull tells nullable analysis that both fields are set here, so the constructor
    /// needs no null checks for them.
    /// </summary>
    [MemberNotNull(nameof(ContentContainer), nameof(BstCancelConfirmation))]
    private void InitializeComponent()
    {
        NavigationPage.SetHasBackButton(this, false);
        SetDynamicResource(StatusBarColorProperty, "Primary-600");
        IsDarkStatusBar = true;
        SetBinding(TitleProperty, Translate("receive_request_payment"));

        var closeItem = new ToolbarItem { IconImageSource = ImageSource.FromFile("icon_nav_close_white") };
        closeItem.SetBinding(MenuItem.CommandProperty, new Binding("CancelCommand"));
        ToolbarItems.Add(closeItem);

        // Scrollable area
        var scrollGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(new GridLength(60)),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
            },
        };

        var headerBackground = new Rectangle { Margin = new Thickness(-1) };
        Grid.SetRow(headerBackground, 0);
        headerBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "Primary-600");
        scrollGrid.Children.Add(headerBackground);

        var shadow = new Shadow { Opacity = 0.5f, Radius = 12f, Offset = new Point(2, 4) };
        SetResource(shadow, Shadow.BrushProperty, "Neutral-900");

        var card = new Border
        {
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            StrokeThickness = 1,
            Margin = new Thickness(16, 0),
            Padding = new Thickness(16),
            Shadow = shadow,
        };
        Grid.SetRow(card, 0);
        Grid.SetRowSpan(card, 2);
        SetResource(card, Border.StrokeProperty, "Neutral-200");
        SetResource(card, VisualElement.BackgroundColorProperty, "White");

        var details = new StackLayout { Orientation = StackOrientation.Vertical };

        var headerLabel = CreateLabel("Mulish-600", 16, "Neutral-700");
        headerLabel.HorizontalOptions = LayoutOptions.Center;
        headerLabel.HorizontalTextAlignment = TextAlignment.Center;
        headerLabel.SetBinding(Label.TextProperty, new Binding("Header"));
        details.Children.Add(headerLabel);

        // QR code with loading and scanned states
        var qrGrid = new Grid
        {
            WidthRequest = 150,
            HeightRequest = 150,
            HorizontalOptions = LayoutOptions.Center,
            Margin = new Thickness(0, 24, 0, 16),
        };

        var qrImage = new Image
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Aspect = Aspect.AspectFill,
        };
        qrImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReceiveManager.QrCode", converter: Converter("HasValueConverter")));
        qrImage.SetBinding(Image.SourceProperty, new Binding("ReceiveManager.QrCode", converter: Converter("ByteArrayToImageSourceConverter")));
        AutomationProperties.SetIsInAccessibleTree(qrImage, true);
        qrImage.SetBinding(SemanticProperties.DescriptionProperty, Translate("accessibility_receive_qr"));
        var qrTap = new TapGestureRecognizer();
        qrTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ShowDetailCommand"));
        qrImage.GestureRecognizers.Add(qrTap);
        qrGrid.Children.Add(qrImage);

        var loadingBorder = new Border
        {
            StrokeThickness = 0,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Content = new Spinner
            {
                IsVisible = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            },
        };
        loadingBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReceiveManager.QrCode", converter: Converter("HasNoValueConverter")));
        qrGrid.Children.Add(loadingBorder);

        var scannedSpinner = new Spinner
        {
            IsVisible = true,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
        };
        SetResource(scannedSpinner, ActivityIndicator.ColorProperty, "White");

        var scannedOverlay = new Border
        {
            BackgroundColor = new Color(0f, 0f, 0f, 0.73333335f),
            StrokeThickness = 0,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Content = scannedSpinner,
        };
        scannedOverlay.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
        {
            Converter = (IMultiValueConverter)StaticResource("AllTrueConverter"),
            Bindings =
            {
                new Binding("ReceiveManager.IsQrScanned"),
                new Binding("ReceiveManager.QrCode", converter: Converter("HasValueConverter")),
            },
        });
        qrGrid.Children.Add(scannedOverlay);

        details.Children.Add(qrGrid);

        var epcMessage = new BindableMessageControl { Margin = new Thickness(0, 8) };
        epcMessage.SetBinding(BindableMessageControl.MessageProperty, new Binding("EPCInfoMessage"));
        details.Children.Add(epcMessage);

        // Amount
        var currencySpan = new Span { Text = "€ ", FontSize = 24 };
        SetResource(currencySpan, Span.FontFamilyProperty, "Mulish-700");
        SetResource(currencySpan, Span.TextColorProperty, "Neutral-900");

        var amountSpan = new Span { FontSize = 40 };
        amountSpan.SetBinding(Span.TextProperty, new Binding("ReceiveManager.Amount", converter: Converter("DecimalToCurrencyStringConverter")));
        SetResource(amountSpan, Span.FontFamilyProperty, "Mulish-700");
        SetResource(amountSpan, Span.TextColorProperty, "Neutral-900");

        var amountLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            Margin = new Thickness(0, 0, 0, 8),
            FormattedText = new FormattedString { Spans = { currencySpan, amountSpan } },
        };
        details.Children.Add(amountLabel);

        var divider = new BoxView
        {
            HeightRequest = 4,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(0, 16),
        };
        divider.SetDynamicResource(VisualElement.BackgroundProperty, "Gradient");
        details.Children.Add(divider);

        // Beneficiary
        var toLabel = CreateLabel("Mulish-700", 14, "Neutral-700");
        toLabel.SetBinding(Label.TextProperty, Translate("bancontact_to"));
        details.Children.Add(toLabel);

        var accountNameLabel = CreateLabel("Mulish-700", 16, "Neutral-900");
        accountNameLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReceiveManager.SelectedAccount", converter: Converter("HasValueConverter")));
        accountNameLabel.SetBinding(Label.TextProperty, new Binding("ReceiveManager.SelectedAccount.BankAccountName"));
        details.Children.Add(accountNameLabel);

        var accountNumberLabel = CreateLabel("Mulish-600", 14, "Neutral-700");
        accountNumberLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReceiveManager.SelectedAccount", converter: Converter("HasValueConverter")));
        accountNumberLabel.SetBinding(Label.TextProperty, new Binding("ReceiveManager.SelectedAccount.BankAccountNumber", converter: Converter("RekeningToIBanStringConverter")));
        details.Children.Add(accountNumberLabel);

        var cardAccountNameLabel = CreateLabel("Mulish-700", 16, "Neutral-900");
        cardAccountNameLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReceiveManager.PaymentManager.SelectedCard", converter: Converter("HasValueConverter")));
        cardAccountNameLabel.SetBinding(Label.TextProperty, new Binding("ReceiveManager.PaymentManager.SelectedCard.BankAccount.BankAccountName"));
        details.Children.Add(cardAccountNameLabel);

        var cardNumberLabel = CreateLabel("Mulish-600", 14, "Neutral-700");
        cardNumberLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReceiveManager.PaymentManager.SelectedCard", converter: Converter("HasValueConverter")));
        cardNumberLabel.SetBinding(Label.TextProperty, new Binding("ReceiveManager.PaymentManager.SelectedCard.MaskedPan", converter: Converter("CardNumberMaskConverter")));
        details.Children.Add(cardNumberLabel);

        // Statement
        var statementTitleLabel = CreateLabel("Mulish-700", 14, "Neutral-700");
        statementTitleLabel.Margin = new Thickness(0, 16, 0, 0);
        statementTitleLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReceiveManager.Statement", converter: Converter("StringIsNullOrEmptyToBoolConverterInverted")));
        statementTitleLabel.SetBinding(Label.TextProperty, Translate("bancontact_statement"));
        details.Children.Add(statementTitleLabel);

        var statementLabel = CreateLabel("Mulish-700", 16, "Neutral-900");
        statementLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReceiveManager.Statement", converter: Converter("StringIsNullOrEmptyToBoolConverterInverted")));
        statementLabel.SetBinding(Label.TextProperty, new Binding("ReceiveManager.Statement"));
        details.Children.Add(statementLabel);

        card.Content = details;
        scrollGrid.Children.Add(card);

        var logo = new BancontactLogoControl
        {
            HorizontalOptions = LayoutOptions.Center,
            Margin = new Thickness(24),
        };
        Grid.SetRow(logo, 3);
        logo.SetValue(BancontactLogoControl.IsTextVisibleProperty, false);
        logo.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReceiveManager.PaymentManager.SelectedCard", converter: Converter("HasValueConverter")));
        scrollGrid.Children.Add(logo);

        var scroll = new ScrollView { Content = scrollGrid };
        Grid.SetRow(scroll, 0);

        // Footer
        var rule = new RuleControl();
        Grid.SetRow(rule, 1);
        rule.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReceiveManager.PaymentManager.SelectedCard", converter: Converter("HasNoValueConverter")));
        SetResource(rule, BoxView.ColorProperty, "Neutral-200");

        var shareButton = new ExtendedButton
        {
            ImageSource = ImageSource.FromFile("icon_account_share_white"),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(16, 8),
        };
        Grid.SetRow(shareButton, 2);
        shareButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReceiveManager.PaymentManager.SelectedCard", converter: Converter("HasNoValueConverter")));
        shareButton.SetBinding(Button.TextProperty, Translate("general_share"));
        SetResource(shareButton, ExtendedButton.IconPositionProperty, "LeadingIcon");
        SetResource(shareButton, VisualElement.StyleProperty, "PrimaryButtonStyle");
        shareButton.SetBinding(Button.CommandProperty, new Binding("ShareCommand"));

        ContentContainer = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
            },
        };
        ContentContainer.Children.Add(scroll);
        ContentContainer.Children.Add(rule);
        ContentContainer.Children.Add(shareButton);

        BstCancelConfirmation = new BottomSheetControl();
        BstCancelConfirmation.SetValue(BottomSheetControl.SheetContentProperty, new CancelConfirmationControl());

        var root = new Grid();
        root.Children.Add(ContentContainer);
        root.Children.Add(BstCancelConfirmation);
        Content = root;
    }

    private static Label CreateLabel(string fontFamilyKey, double fontSize, string textColorKey)
    {
        var label = new Label { FontSize = fontSize };
        SetResource(label, Label.FontFamilyProperty, fontFamilyKey);
        SetResource(label, Label.TextColorProperty, textColorKey);
        return label;
    }

    private static BindingBase Translate(string key)
        => new TranslateExtension { Text = key }.ProvideValue(null!);

    private static IValueConverter Converter(string key)
        => (IValueConverter)StaticResource(key);

    private static void SetResource(BindableObject target, BindableProperty property, string key)
        => target.SetValue(property, StaticResource(key));

    /// <summary>
    /// Returns null when no application exists yet or the key is absent, so callers then set or
    /// cast a null value.
    /// </summary>
    private static object StaticResource(string key)
    {
        if (Application.Current is not null && Application.Current.Resources.TryGetValue(key, out var value))
            return value;

        return null;
    }
}
