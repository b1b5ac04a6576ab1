using MobileApp.Shared.ViewModels.Cards.NewCard;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Shapes;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.Views.Phone.Cards.NewCard;

public partial class AutoReplaceCardPage : BaseContentPage
{
    public AutoReplaceCardPage()
#if false // a Debug build's preview model: SingletonHelper and ReplaceCardPlaceholder (MobileApp.Shared.Placeholder) exist nowhere
#if DEBUG
           : base((new ReplaceCardViewModel() { Model = SingletonHelper<ReplaceCardPlaceholder>.Instance! }))
#endif
#endif
    {
        InitializeComponent();

        Shell.SetBackgroundColor(this, (Color)Application.Current!.Resources["White"]);
        Shell.SetForegroundColor(this, (Color)Application.Current!.Resources["Black"]);
        Shell.SetTitleColor(this, (Color)Application.Current!.Resources["Black"]);

        Shell.SetNavBarHasShadow(this, false);
        Shell.SetTabBarIsVisible(this, false);

        StatusBarColor = (Color)Application.Current!.Resources["White"];
        IsDarkStatusBar = false;
        SetBinding(TitleProperty, new Binding(nameof(ReplaceCardViewModel.Title)));
    }

    private static T GetResource<T>(string key) => (T)Application.Current!.Resources[key];

    private static BindingBase Translate(string key) =>
        new TranslateExtension { Text = key }.ProvideValue(null!);

    private static RuleControl CreateRule() =>
        new RuleControl { BackgroundColor = GetResource<Color>("Neutral-200") };

    private void InitializeComponent()
    {
        var iconGrid = new Grid
        {
            WidthRequest = 80,
            HeightRequest = 80,
            HorizontalOptions = LayoutOptions.Center,
        };
        iconGrid.Children.Add(new Ellipse
        {
            WidthRequest = 80,
            HeightRequest = 80,
            Fill = GetResource<Color>("Neutral-200"),
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
        });
        iconGrid.Children.Add(new Ellipse
        {
            WidthRequest = 76,
            HeightRequest = 76,
            Fill = GetResource<Color>("White"),
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
        });

        var debitCardImage = new Image
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
        };
        debitCardImage.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("NewCardAndPinManager.CardIsCredit", converter: GetResource<IValueConverter>("BoolInvertConverter")));
        debitCardImage.SetDynamicResource(Image.SourceProperty, "IconServicesCardGradient");
        iconGrid.Children.Add(debitCardImage);

        var creditCardImage = new Image
        {
            Source = ImageSource.FromFile("icon_credit_card_large"),
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
        };
        creditCardImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("NewCardAndPinManager.CardIsCredit"));
        iconGrid.Children.Add(creditCardImage);

        var additionalInfoLabel = new Label
        {
            FontFamily = GetResource<string>("Mulish-600"),
            FontSize = 16,
            TextColor = GetResource<Color>("Black"),
            HorizontalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
        };
        additionalInfoLabel.SetBinding(Label.TextProperty, Translate("card_additional_info"));

        var header = new StackLayout
        {
            Spacing = 8,
            Padding = new Thickness(16),
            Orientation = StackOrientation.Vertical,
            BackgroundColor = GetResource<Color>("White"),
        };
        header.Children.Add(iconGrid);
        header.Children.Add(additionalInfoLabel);
        header.Children.Add(new MessageControl());

        var infoMessage = new BindableMessageControl
        {
            Margin = new Thickness(16, 24),
        };
        infoMessage.SetBinding(BindableMessageControl.MessageProperty, new Binding("Info"));

        var sentToLabel = new Label
        {
            FontFamily = GetResource<string>("Mulish-700"),
            FontSize = 15,
            TextColor = GetResource<Color>("Black"),
        };
        sentToLabel.SetBinding(Label.TextProperty, Translate("card_new_card_sent_to"));

        var officeBorder = CreateAddressBorder(
            "icon_office",
            new Binding("Office.Name"),
            new Binding("Office", converter: GetResource<IValueConverter>("OfficeAddressConverter")),
            new MultiBinding
            {
                Converter = GetResource<IMultiValueConverter>("AllTrueConverter"),
                Bindings =
                {
                    new Binding("NewCardAndPinManager.CardIsCredit"),
                    new Binding("Office", converter: GetResource<IValueConverter>("HasValueConverter")),
                },
            },
            new MultiBinding
            {
                Converter = GetResource<IMultiValueConverter>("StringConcatenateMultiValueConverter"),
                Bindings =
                {
                    new Binding("Office.Name"),
                    new Binding("Office", converter: GetResource<IValueConverter>("OfficeAddressConverter")),
                },
            });

        var homeBorder = CreateAddressBorder(
            "icon_house",
            new Binding("NewCardAndPinManager.AddressLine1"),
            new Binding("NewCardAndPinManager.AddressLine2"),
            new MultiBinding
            {
                Converter = GetResource<IMultiValueConverter>("AllTrueConverter"),
                Bindings =
                {
                    new Binding("NewCardAndPinManager.CardIsCredit"),
                    new Binding("Office", converter: GetResource<IValueConverter>("HasNoValueConverter")),
                },
            },
            new MultiBinding
            {
                Converter = GetResource<IMultiValueConverter>("StringConcatenateMultiValueConverter"),
                Bindings =
                {
                    new Binding("NewCardAndPinManager.AddressLine1"),
                    new Binding("NewCardAndPinManager.AddressLine2"),
                },
            });

        var addressStack = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Spacing = 8,
            BackgroundColor = GetResource<Color>("White"),
            Padding = new Thickness(16),
        };
        addressStack.Children.Add(sentToLabel);
        addressStack.Children.Add(officeBorder);
        addressStack.Children.Add(homeBorder);

        var bottomRule = CreateRule();
        bottomRule.Margin = new Thickness(0, 0, 0, 24);

        var detailsLabel = new Label
        {
            FontFamily = GetResource<string>("Mulish-700"),
            FontSize = 15,
            TextColor = GetResource<Color>("Black"),
            Margin = new Thickness(0, 0, 0, 8),
        };
        detailsLabel.SetBinding(Label.TextProperty, Translate("card_details"));

        var cardHolderValue = new LabelValueControl
        {
            IsSelectable = true,
        };
        cardHolderValue.SetBinding(LabelValueControl.LabelTextProperty, Translate("card_holder"));
        cardHolderValue.SetBinding(LabelValueControl.ValueTextProperty, new Binding("NewCardAndPinManager.Card.Name"));
        cardHolderValue.SetValue(LabelValueControl.BackgroundColorProperty, GetResource<Color>("White"));

        var cardHolderView = new ExtendedContentView
        {
            CornerRadius = new CornerRadius(8, 8, 0, 0),
            BorderColor = GetResource<Color>("Neutral-200"),
            BorderThickness = new Thickness(1),
            ContentBackgroundColor = GetResource<Color>("White"),
            Content = cardHolderValue,
        };

        var coupledToValue = new LabelValueControl
        {
            IsSelectable = true,
        };
        coupledToValue.SetBinding(LabelValueControl.LabelTextProperty, Translate("card_coupled_to"));
        coupledToValue.SetBinding(LabelValueControl.ValueTextProperty,
            new Binding("NewCardAndPinManager.Account.BankAccountNumberIban", converter: GetResource<IValueConverter>("IbanAccountToStringConverter")));
        coupledToValue.SetValue(LabelValueControl.BackgroundColorProperty, GetResource<Color>("White"));

        var coupledToView = new ExtendedContentView
        {
            CornerRadius = new CornerRadius(0, 0, 8, 8),
            BorderThickness = new Thickness(1, 0, 1, 1),
            BorderColor = GetResource<Color>("Neutral-200"),
            ContentBackgroundColor = GetResource<Color>("White"),
            Content = coupledToValue,
        };

        var detailsStack = new StackLayout
        {
            Spacing = 0,
            Padding = new Thickness(16),
            Orientation = StackOrientation.Vertical,
            BackgroundColor = GetResource<Color>("White"),
        };
        detailsStack.Children.Add(detailsLabel);
        detailsStack.Children.Add(cardHolderView);
        detailsStack.Children.Add(coupledToView);

        var content = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Spacing = 0,
            BackgroundColor = GetResource<Color>("Grey"),
        };
        content.Children.Add(header);
        content.Children.Add(CreateRule());
        content.Children.Add(infoMessage);
        content.Children.Add(CreateRule());
        content.Children.Add(addressStack);
        content.Children.Add(bottomRule);
        content.Children.Add(CreateRule());
        content.Children.Add(detailsStack);

        var scrollView = new ScrollView
        {
            Content = content,
        };
        Grid.SetRow(scrollView, 0);

        Content = scrollView;
    }

    private static Border CreateAddressBorder(string icon, BindingBase titleBinding, BindingBase subtitleBinding, BindingBase isVisibleBinding, BindingBase descriptionBinding)
    {
        var grid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 0,
            Padding = new Thickness(12),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
            },
        };

        var iconImage = new TintedImage
        {
            Margin = new Thickness(2, 0, 14, 0),
            Source = ImageSource.FromFile(icon),
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.CenterAndExpand,
        };
        iconImage.SetDynamicResource(TintedImage.TintColorProperty, "Primary-600");
        Grid.SetRow(iconImage, 0);
        Grid.SetRowSpan(iconImage, 2);
        Grid.SetColumn(iconImage, 0);
        grid.Children.Add(iconImage);

        var titleLabel = new Label
        {
            FontFamily = GetResource<string>("Mulish-700"),
            FontAttributes = FontAttributes.Bold,
            FontSize = 18,
            TextColor = GetResource<Color>("Neutral-900"),
            LineBreakMode = LineBreakMode.WordWrap,
        };
        titleLabel.SetBinding(Label.TextProperty, titleBinding);
        Grid.SetRow(titleLabel, 0);
        Grid.SetColumn(titleLabel, 1);
        grid.Children.Add(titleLabel);

        var subtitleLabel = new Label
        {
            FontFamily = GetResource<string>("Mulish-600"),
            FontSize = 12,
            TextColor = GetResource<Color>("Neutral-700"),
            LineBreakMode = LineBreakMode.WordWrap,
        };
        subtitleLabel.SetBinding(Label.TextProperty, subtitleBinding);
        Grid.SetRow(subtitleLabel, 1);
        Grid.SetColumn(subtitleLabel, 1);
        grid.Children.Add(subtitleLabel);

        var border = new Border
        {
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            StrokeThickness = 1,
            Stroke = GetResource<Color>("Neutral-200"),
            BackgroundColor = GetResource<Color>("White"),
            Content = grid,
        };
        AutomationProperties.SetIsInAccessibleTree(border, true);
        border.SetBinding(VisualElement.IsVisibleProperty, isVisibleBinding);
        border.SetBinding(SemanticProperties.DescriptionProperty, descriptionBinding);

        return border;
    }
}
