/*
 * Builds a bank-switch introduction screen entirely in code and binds it to a view model inherited
 * as the binding context. InitializeComponent lays out a scrolling area with a header image, a
 * back tap area, title, checklist and info box, then a footer with continue and cancel buttons.
 * Helpers create localized labels and tinted icons, resolving colours, fonts, styles and
 * converters by resource key. OnAppearing then fades the header image in.
 */
using System.Diagnostics.CodeAnalysis;
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using MobileApp.Shared.Localization;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewModels.BankSwitch;

namespace MobileApp.Shared.Views.Phone.BankSwitch;

public partial class BankSwitchIntroPage : BaseContentPage
{
    private Image HeaderImage;
    private Button BtnCancel;

    public BankSwitchIntroPage()
    {
        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // Animates the header image's opacity to 1 over 300 ms after the base appearing logic has
        // run.
        await HeaderImage.FadeTo(1, 300, Easing.CubicIn);
    }

    /// <summary>
    /// The attribute tells the compiler that both fields are assigned here, so the constructor
    /// raises no nullability warnings.
    /// </summary>
    [MemberNotNull(nameof(HeaderImage), nameof(BtnCancel))]
    private void InitializeComponent()
    {
        Shell.SetNavBarIsVisible(this, false);
        Shell.SetTabBarIsVisible(this, false);
        SetResource(this, StatusBarColorProperty, "Neutral-700");
        SetValue(IsDarkStatusBarProperty, true);

        var rootGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
        rootGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
        rootGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        rootGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        rootGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

        var scrollView = new ScrollView { HorizontalOptions = LayoutOptions.FillAndExpand };
        var contentStack = new VerticalStackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Spacing = 0
        };

        // Header with image and back button
        var headerGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };

        HeaderImage = new Image
        {
            StyleId = "HeaderImage",
            Source = ImageSource.FromFile("bank_switch_header"),
            HeightRequest = 240,
            Aspect = Aspect.AspectFill,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.Start
        };
        headerGrid.Children.Add(HeaderImage);

        var backIcon = CreateTintedImage("icon_arrow_left", "White");
        backIcon.HorizontalOptions = LayoutOptions.Start;
        backIcon.VerticalOptions = LayoutOptions.Start;
        backIcon.Margin = new Thickness(16);
        headerGrid.Children.Add(backIcon);

        var backButton = new Border
        {
            HeightRequest = 72,
            WidthRequest = 72,
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Start,
            BackgroundColor = Colors.Transparent
        };
        backButton.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        backButton.SetBinding(SemanticProperties.DescriptionProperty, Translate("general_back_button"));
        backButton.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap"));
        var backTap = new TapGestureRecognizer();
        backTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(BankSwitchIntroViewModel.GoBackCommand)));
        backButton.GestureRecognizers.Add(backTap);
        headerGrid.Children.Add(backButton);

        contentStack.Children.Add(headerGrid);

        // Title and introduction
        var titleLabel = CreateLabel("bank_switch_intro_title", "Mulish-700", 24, "Neutral-900");
        titleLabel.Margin = new Thickness(16, 16, 16, 12);
        contentStack.Children.Add(titleLabel);

        var introLabel = CreateLabel("bank_switch_intro_text", "Mulish-600", 14, "Neutral-700");
        introLabel.Margin = new Thickness(16, 0);
        contentStack.Children.Add(introLabel);

        // Checklist
        var bulletGrid = new Grid
        {
            RowSpacing = 10,
            ColumnSpacing = 14,
            Margin = new Thickness(24)
        };
        for (var row = 0; row < 8; row++)
        {
            bulletGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        }
        bulletGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
        bulletGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

        bulletGrid.Add(CreateCheckIcon(), 0, 0);

        var checkingLabel = CreateLabel("bank_switch_intro_bullet_account_info_checking", "Mulish-700", 15, "Neutral-900");
        checkingLabel.SetBinding(VisualElement.IsVisibleProperty, CreateInvertedSavingAccountBinding());
        bulletGrid.Add(checkingLabel, 1, 0);

        var savingLabel = CreateLabel("bank_switch_intro_bullet_account_info_saving", "Mulish-700", 15, "Neutral-900");
        savingLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(BankSwitchIntroViewModel.IsSavingAccount)));
        bulletGrid.Add(savingLabel, 1, 0);

        AddRule(bulletGrid, 1);

        bulletGrid.Add(CreateCheckIcon(), 0, 2);
        bulletGrid.Add(CreateLabel("bank_switch_intro_bullet_account_holder", "Mulish-700", 15, "Neutral-900"), 1, 2);

        AddRule(bulletGrid, 3);

        bulletGrid.Add(CreateCheckIcon(), 0, 4);
        bulletGrid.Add(CreateLabel("bank_switch_intro_bullet_positive_balance", "Mulish-700", 15, "Neutral-900"), 1, 4);

        AddRule(bulletGrid, 5);

        var noProductsIcon = CreateCheckIcon();
        noProductsIcon.SetBinding(VisualElement.IsVisibleProperty, CreateInvertedSavingAccountBinding());
        bulletGrid.Add(noProductsIcon, 0, 6);

        var noProductsLabel = CreateLabel("bank_switch_intro_bullet_no_products", "Mulish-700", 15, "Neutral-900");
        noProductsLabel.SetBinding(VisualElement.IsVisibleProperty, CreateInvertedSavingAccountBinding());
        noProductsLabel.SetBinding(SemanticProperties.DescriptionProperty, CreateConcatenatedBinding(
            AppResources.bank_switch_intro_bullet_no_products,
            AppResources.bank_switch_intro_bullet_no_products_addition));
        bulletGrid.Add(noProductsLabel, 1, 6);

        var noProductsAdditionLabel = CreateLabel("bank_switch_intro_bullet_no_products_addition", "Mulish-600", 14, "Neutral-700");
        noProductsAdditionLabel.SetBinding(VisualElement.IsVisibleProperty, CreateInvertedSavingAccountBinding());
        noProductsAdditionLabel.Margin = new Thickness(0, -8, 0, 0);
        noProductsAdditionLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
        bulletGrid.Add(noProductsAdditionLabel, 1, 7);

        contentStack.Children.Add(bulletGrid);

        // Information box
        var infoBorder = new Border
        {
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            Margin = new Thickness(16, 0, 16, 16),
            Padding = new Thickness(12)
        };
        SetResource(infoBorder, VisualElement.BackgroundColorProperty, "Secondary-100");

        var infoGrid = new Grid
        {
            RowSpacing = 12,
            ColumnSpacing = 12
        };
        infoGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        infoGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        infoGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        infoGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        infoGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
        infoGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

        var infoIcon = CreateTintedImage("icon_info", "Secondary-600");
        infoIcon.VerticalOptions = LayoutOptions.Start;
        infoIcon.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
        infoGrid.Add(infoIcon, 0, 0);

        var infoLabel = CreateLabel("bank_switch_intro_info", "Mulish-700", 15, "Black");
        infoLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
        infoLabel.SetBinding(SemanticProperties.DescriptionProperty, CreateConcatenatedBinding(
            AppResources.bank_switch_intro_info,
            AppResources.bank_switch_intro_contact_selvezo));
        infoGrid.Add(infoLabel, 1, 0);

        var contactLabel = CreateLabel("bank_switch_intro_contact_selvezo", "Mulish-600", 14, "Neutral-700");
        contactLabel.Margin = new Thickness(0, -8, 0, 0);
        contactLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
        contactLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
        infoGrid.Add(contactLabel, 1, 1);

        AddRule(infoGrid, 2);

        var moreInfoStack = new StackLayout
        {
            Spacing = 8,
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };
        moreInfoStack.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        moreInfoStack.SetBinding(SemanticProperties.DescriptionProperty, Translate("general_more_info"));
        moreInfoStack.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap"));
        var moreInfoTap = new TapGestureRecognizer();
        moreInfoTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(BankSwitchIntroViewModel.MoreInfoCommand)));
        moreInfoStack.GestureRecognizers.Add(moreInfoTap);

        var moreInfoLabel = CreateLabel("general_more_info", "Mulish-700", 14, "Secondary-600");
        moreInfoLabel.VerticalOptions = LayoutOptions.Center;
        moreInfoStack.Children.Add(moreInfoLabel);

        var moreInfoIcon = CreateTintedImage("icon_arrow_right", "Secondary-600");
        moreInfoIcon.VerticalOptions = LayoutOptions.Center;
        moreInfoStack.Children.Add(moreInfoIcon);

        Grid.SetColumnSpan(moreInfoStack, 2);
        infoGrid.Add(moreInfoStack, 0, 3);

        infoBorder.Content = infoGrid;
        contentStack.Children.Add(infoBorder);

        scrollView.Content = contentStack;
        rootGrid.Add(scrollView, 0, 0);

        // Footer
        var footerRule = new RuleControl();
        SetResource(footerRule, BoxView.ColorProperty, "Neutral-200");
        rootGrid.Add(footerRule, 0, 1);

        var continueButton = new BackgroundImageButton
        {
            Margin = new Thickness(12, 8),
            HorizontalOptions = LayoutOptions.Fill
        };
        continueButton.SetBinding(BackgroundImageButton.TextProperty, Translate("bank_switch_get_to_work"));
        continueButton.SetBinding(BackgroundImageButton.CommandProperty, new Binding(nameof(BankSwitchIntroViewModel.ContinueCommand)));
        rootGrid.Add(continueButton, 0, 2);

        BtnCancel = new Button
        {
            StyleId = "BtnCancel",
            Margin = new Thickness(12, 0, 12, 8),
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        BtnCancel.SetBinding(Button.TextProperty, Translate("general_cancel"));
        BtnCancel.SetBinding(Button.CommandProperty, new Binding(nameof(BankSwitchIntroViewModel.CancelCommand)));
        SetResource(BtnCancel, VisualElement.StyleProperty, "SecondaryButtonStyle");
        rootGrid.Add(BtnCancel, 0, 3);

        Content = rootGrid;
    }

    private static BindingBase Translate(string key)
    {
        // The translate extension yields a binding rather than a fixed string, so the text follows
        // the current localization.
        return new TranslateExtension { Text = key }.ProvideValue(null!);
    }

    private object? FindResource(string key)
    {
        // Page resources are checked before application resources; a key found in neither gives
        // null, which clears the target property.
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }

        return null;
    }

    private void SetResource(BindableObject target, BindableProperty property, string key)
    {
        target.SetValue(property, FindResource(key));
    }

    private Label CreateLabel(string textKey, string fontFamilyKey, double fontSize, string textColorKey)
    {
        var label = new Label();
        label.SetBinding(Label.TextProperty, Translate(textKey));
        SetResource(label, Label.FontFamilyProperty, fontFamilyKey);
        label.FontSize = fontSize;
        SetResource(label, Label.TextColorProperty, textColorKey);
        return label;
    }

    private TintedImage CreateTintedImage(string source, string tintColorKey)
    {
        var image = new TintedImage { Source = ImageSource.FromFile(source) };
        SetResource(image, TintedImage.TintColorProperty, tintColorKey);
        return image;
    }

    private TintedImage CreateCheckIcon()
    {
        var icon = CreateTintedImage("icon_check_circle_outline", "Success-600");
        icon.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
        return icon;
    }

    private void AddRule(Grid grid, int row)
    {
        var rule = new RuleControl();
        SetResource(rule, BoxView.ColorProperty, "Neutral-200");
        Grid.SetColumnSpan(rule, 2);
        grid.Add(rule, 0, row);
    }

    private Binding CreateInvertedSavingAccountBinding()
    {
        // Row 0 holds two labels in the same cell, and this negated flag makes sure only one of
        // them shows.
        return new Binding(
            nameof(BankSwitchIntroViewModel.IsSavingAccount),
            converter: FindResource("BoolInvertConverter") as IValueConverter);
    }

    private MultiBinding CreateConcatenatedBinding(string first, string second)
    {
        var multiBinding = new MultiBinding
        {
            Converter = FindResource("StringConcatenateMultiValueConverter") as IMultiValueConverter
        };
        // Each part binds to a constant string read once at build time, so screen readers hear
        // both texts as one description.
        multiBinding.Bindings.Add(new Binding(".", source: first));
        multiBinding.Bindings.Add(new Binding(".", source: second));
        return multiBinding;
    }
}
