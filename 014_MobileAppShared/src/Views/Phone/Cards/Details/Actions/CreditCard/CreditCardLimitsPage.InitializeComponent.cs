/*
 * Builds the credit card limits page in code: a scrollable column with an icon, an expenses card,
 * two radio-style choices between a permanent and a temporary limit, and a Next button, with a
 * bottom sheet holding TemporaryCreditLimitControl layered above. While
 * CardManager.IsFetchingCreditCardRealtimeInfo is true, a spinner shows in place of the expenses
 * card. The five named fields are created first and registered in the page's name scope so they
 * can be looked up by name. Colors, fonts and converters come from LookupStaticResource.
 */
using MobileApp.Shared.ViewControls.Card;
using MobileApp.Shared.ViewControls.Card.BottomSheet;
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.Views.Phone.Cards.Details.Actions.CreditCard;

public partial class CreditCardLimitsPage : BaseContentPage
{
    /// <summary>
    /// These named elements are created and registered by InitializeComponent and stay null until
    /// it runs.
    /// </summary>
    private ScrollView ContentScrollView;
    private Grid ContentContainer;
    private CreditCardExpensesOverviewControl ExpensesControl;
    /// <summary>
    /// Placed in ContentContainer's Star row between the content and the Next button, with a
    /// minimum height of 16 and a Grey background.
    /// </summary>
    private Border Whitespace;
    /// <summary>
    /// Given a fixed content height of 360 and a TemporaryCreditLimitControl as its sheet content.
    /// </summary>
    private BottomSheetControl BstTemporaryCreditLimit;

    /// <summary>
    /// Builds the page in code. The MemberNotNull attributes promise the compiler that the five
    /// named fields are assigned here. The bottom sheet is added to the root grid after the scroll
    /// view, so it is drawn over the page content.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull("ContentScrollView")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull("ContentContainer")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull("ExpensesControl")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull("Whitespace")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull("BstTemporaryCreditLimit")]
    private void InitializeComponent()
    {
        var nameScope = global::Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) ?? new global::Microsoft.Maui.Controls.Internals.NameScope();
        global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);

        var rootGrid = new Grid();

        ContentScrollView = new ScrollView();
        RegisterElementName(nameScope, "ContentScrollView", ContentScrollView);
        ContentContainer = new Grid();
        RegisterElementName(nameScope, "ContentContainer", ContentContainer);
        ExpensesControl = new CreditCardExpensesOverviewControl();
        RegisterElementName(nameScope, "ExpensesControl", ExpensesControl);
        Whitespace = new Border();
        RegisterElementName(nameScope, "Whitespace", Whitespace);
        BstTemporaryCreditLimit = new BottomSheetControl();
        RegisterElementName(nameScope, "BstTemporaryCreditLimit", BstTemporaryCreditLimit);

        SetValue(Shell.BackgroundColorProperty, LookupStaticResource("White"));
        SetValue(Shell.ForegroundColorProperty, LookupStaticResource("Black"));
        SetValue(Shell.TitleColorProperty, LookupStaticResource("Black"));
        SetValue(Shell.NavBarHasShadowProperty, false);
        SetValue(Shell.TabBarIsVisibleProperty, false);
        SetValue(StatusBarColorProperty, LookupStaticResource("White"));
        SetValue(IsDarkStatusBarProperty, false);
        SetBinding(Page.TitleProperty, TranslateBinding("card_detail_action_limits"));

        Grid.SetRow(ContentScrollView, 0);

        ContentContainer.SetValue(VisualElement.BackgroundColorProperty, LookupStaticResource("White"));
        ContentContainer.VerticalOptions = LayoutOptions.Fill;
        ContentContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        ContentContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        ContentContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        ContentContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        var contentStack = new StackLayout { Orientation = StackOrientation.Vertical };

        var iconContainer = new Grid
        {
            Margin = new Thickness(24, 24, 24, 8),
            WidthRequest = 80,
            HeightRequest = 80,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
        };
        var limitIcon = new Image
        {
            Source = ImageSource.FromFile("icon_limit_large"),
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            BackgroundColor = Microsoft.Maui.Graphics.Colors.White,
        };
        iconContainer.Children.Add(limitIcon);
        var iconCircle = new Ellipse
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        iconCircle.SetValue(Shape.StrokeProperty, LookupStaticResource("Neutral-200"));
        iconCircle.StrokeThickness = 1;
        iconContainer.Children.Add(iconCircle);
        contentStack.Children.Add(iconContainer);

        contentStack.Children.Add(new MessageControl { Margin = new Thickness(16, 0) });

        var choiceTitleLabel = new Label { Margin = new Thickness(16, 8), FontSize = 16 };
        choiceTitleLabel.SetValue(Label.FontFamilyProperty, LookupStaticResource("Mulish-600"));
        choiceTitleLabel.SetValue(Label.TextColorProperty, LookupStaticResource("Black"));
        choiceTitleLabel.SetBinding(Label.TextProperty, TranslateBinding("cards_credit_limit_choice_title"));
        choiceTitleLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
        choiceTitleLabel.HorizontalTextAlignment = TextAlignment.Center;
        contentStack.Children.Add(choiceTitleLabel);

        var topRule = new RuleControl();
        topRule.SetValue(BoxView.ColorProperty, LookupStaticResource("Neutral-200"));
        topRule.Margin = new Thickness(0, 8, 0, 0);
        contentStack.Children.Add(topRule);

        var expensesContainer = new Grid();
        expensesContainer.SetValue(VisualElement.BackgroundColorProperty, LookupStaticResource("Grey"));
        expensesContainer.Padding = new Thickness(16);

        var expensesBorder = new Border();
        expensesBorder.SetValue(Border.StrokeProperty, LookupStaticResource("Neutral-200"));
        expensesBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8, 8, 8, 8) };
        expensesBorder.StrokeThickness = 1;
        expensesBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("CardManager.IsFetchingCreditCardRealtimeInfo", converter: LookupStaticResource("BoolInvertConverter") as IValueConverter));
        expensesBorder.SetValue(VisualElement.BackgroundColorProperty, LookupStaticResource("White"));
        expensesBorder.SetValue(VisualElement.StyleProperty, LookupStaticResource("CollectionItem"));
        expensesBorder.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        expensesBorder.SetBinding(SemanticProperties.DescriptionProperty, new Binding("CardManager.AccessibilityExpensesDescription"));
        expensesBorder.SetBinding(SemanticProperties.HintProperty, TranslateBinding("accessibility_double_tap"));
        var expensesTap = new TapGestureRecognizer();
        expensesTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ExpensesCommand"));
        expensesBorder.GestureRecognizers.Add(expensesTap);

        var expensesStack = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Spacing = 8,
            Margin = new Thickness(12),
        };
        var expensesHeader = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Spacing = 8,
        };
        var expensesLabel = new Label();
        expensesLabel.SetBinding(Label.TextProperty, TranslateBinding("card_detail_action_expenses"));
        expensesLabel.FontSize = 15;
        expensesLabel.SetValue(Label.FontFamilyProperty, LookupStaticResource("Mulish-700"));
        expensesLabel.SetValue(Label.TextColorProperty, LookupStaticResource("Neutral-900"));
        expensesLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
        expensesLabel.VerticalOptions = LayoutOptions.Center;
        expensesHeader.Children.Add(expensesLabel);
        var chevron = new TintedImage { Source = ImageSource.FromFile("icon_chevron_right") };
        chevron.SetValue(TintedImage.TintColorProperty, LookupStaticResource("Neutral-500"));
        chevron.Margin = new Thickness(8, 0, 0, 0);
        chevron.HorizontalOptions = LayoutOptions.End;
        chevron.VerticalOptions = LayoutOptions.Center;
        expensesHeader.Children.Add(chevron);
        expensesStack.Children.Add(expensesHeader);

        ExpensesControl.SetBinding(CreditCardExpensesOverviewControl.BalanceInquiryProperty, new Binding("CardManager.BalanceInquiry"));
        ExpensesControl.SetBinding(CreditCardExpensesOverviewControl.CardProperty, new Binding("CardManager.SelectedCard"));
        expensesStack.Children.Add(ExpensesControl);
        expensesBorder.Content = expensesStack;
        expensesContainer.Children.Add(expensesBorder);

        var spinner = new Spinner();
        spinner.SetBinding(VisualElement.IsVisibleProperty, new Binding("CardManager.IsFetchingCreditCardRealtimeInfo"));
        spinner.HorizontalOptions = LayoutOptions.Center;
        spinner.VerticalOptions = LayoutOptions.Center;
        expensesContainer.Children.Add(spinner);
        contentStack.Children.Add(expensesContainer);

        var expensesRule = new RuleControl();
        expensesRule.SetValue(BoxView.ColorProperty, LookupStaticResource("Neutral-200"));
        contentStack.Children.Add(expensesRule);

        var choiceLabel = new Label { Margin = new Thickness(16), FontSize = 15 };
        choiceLabel.SetValue(Label.FontFamilyProperty, LookupStaticResource("Mulish-700"));
        choiceLabel.SetValue(Label.TextColorProperty, LookupStaticResource("Neutral-900"));
        choiceLabel.SetBinding(Label.TextProperty, TranslateBinding("cards_credit_limit_choice"));
        contentStack.Children.Add(choiceLabel);

        contentStack.Children.Add(CreateLimitOption(
            new CornerRadius(8, 8, 0, 0),
            new Thickness(1),
            "AccessibilityPermanentLimitHint",
            "SelectPermanentLimitCommand",
            "cards_credit_limit_choice_permanent",
            "cards_credit_limit_choice_permanent_description",
            "IsPermanentLimitSelected"));

        contentStack.Children.Add(CreateLimitOption(
            new CornerRadius(0, 0, 8, 8),
            new Thickness(1, 0, 1, 1),
            "AccessibilityTemporaryLimitHint",
            "SelectTemporaryLimitCommand",
            "cards_credit_limit_choice_temporary",
            "cards_credit_limit_choice_temporary_description",
            "IsTemporaryLimitSelected"));

        var bottomRule = new RuleControl();
        bottomRule.SetValue(BoxView.ColorProperty, LookupStaticResource("Neutral-200"));
        bottomRule.Margin = new Thickness(0, 16, 0, 0);
        contentStack.Children.Add(bottomRule);
        ContentContainer.Children.Add(contentStack);

        Grid.SetRow(Whitespace, 1);
        Whitespace.MinimumHeightRequest = 16;
        Whitespace.SetValue(VisualElement.BackgroundColorProperty, LookupStaticResource("Grey"));
        ContentContainer.Children.Add(Whitespace);

        var buttonRule = new RuleControl();
        Grid.SetRow(buttonRule, 2);
        buttonRule.SetValue(BoxView.ColorProperty, LookupStaticResource("Neutral-200"));
        ContentContainer.Children.Add(buttonRule);

        var nextButton = new BackgroundImageButton();
        Grid.SetRow(nextButton, 3);
        nextButton.SetBinding(BackgroundImageButton.TextProperty, TranslateBinding("general_next"));
        nextButton.Margin = new Thickness(16, 8);
        nextButton.HorizontalOptions = LayoutOptions.Fill;
        nextButton.SetBinding(BackgroundImageButton.CommandProperty, new Binding("NextCommand"));
        ContentContainer.Children.Add(nextButton);

        ContentScrollView.Content = ContentContainer;
        rootGrid.Children.Add(ContentScrollView);

        BstTemporaryCreditLimit.ContentHeight = 360d;
        BstTemporaryCreditLimit.SetValue(BottomSheetControl.SheetContentProperty, new TemporaryCreditLimitControl());
        rootGrid.Children.Add(BstTemporaryCreditLimit);

        Content = rootGrid;
    }

    /// <summary>
    /// Builds one of the two stacked limit choices. The corner radius and border thickness let the
    /// two options share a single edge: the top option is rounded above and the bottom one below
    /// and has no top border.
    /// </summary>
    private ExtendedContentView CreateLimitOption(CornerRadius cornerRadius, Thickness borderThickness, string hintPath, string commandPath, string titleKey, string descriptionKey, string selectedPath)
    {
        var option = new ExtendedContentView();
        option.SetValue(ExtendedContentView.CornerRadiusProperty, cornerRadius);
        option.SetValue(ExtendedContentView.BorderThicknessProperty, borderThickness);
        option.SetValue(ExtendedContentView.BorderColorProperty, LookupStaticResource("Neutral-200"));
        option.SetValue(ExtendedContentView.ContentBackgroundColorProperty, LookupStaticResource("White"));
        option.Margin = new Thickness(16, 0);
        // Puts the option itself in the accessibility tree so screen readers can announce its
        // bound hint.
        option.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        // The hint is bound to a view model path, not a translation key, so it can change with the
        // current selection.
        option.SetBinding(SemanticProperties.HintProperty, new Binding(hintPath));
        // Tapping anywhere on the option runs the view model command named by commandPath, such as
        // SelectPermanentLimitCommand.
        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath));
        option.GestureRecognizers.Add(tap);

        // Two columns: the title and description fill the Star column, and the radio images take
        // the Auto column to the right.
        var grid = new Grid
        {
            Margin = new Thickness(8),
            RowSpacing = 2,
            ColumnSpacing = 8,
        };
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        var titleLabel = new Label();
        Grid.SetRow(titleLabel, 0);
        Grid.SetColumn(titleLabel, 0);
        titleLabel.SetValue(Label.FontFamilyProperty, LookupStaticResource("Mulish-700"));
        titleLabel.FontSize = 15;
        titleLabel.SetValue(Label.TextColorProperty, LookupStaticResource("Neutral-900"));
        titleLabel.SetBinding(Label.TextProperty, TranslateBinding(titleKey));
        grid.Children.Add(titleLabel);

        var descriptionLabel = new Label();
        Grid.SetRow(descriptionLabel, 2);
        Grid.SetColumn(descriptionLabel, 0);
        descriptionLabel.SetValue(Label.FontFamilyProperty, LookupStaticResource("Mulish-600"));
        descriptionLabel.FontSize = 14;
        descriptionLabel.SetValue(Label.TextColorProperty, LookupStaticResource("Neutral-700"));
        descriptionLabel.SetBinding(Label.TextProperty, TranslateBinding(descriptionKey));
        grid.Children.Add(descriptionLabel);

        // Both radio images bind to the same flag, with the second one inverted, so only one of
        // them shows at a time.
        grid.Children.Add(CreateRadioImage(selectedPath, "icon_radio_button_selected", null));
        grid.Children.Add(CreateRadioImage(selectedPath, "icon_radio_button_unselected", LookupStaticResource("BoolInvertConverter") as IValueConverter));

        option.Content = grid;
        return option;
    }

    /// <summary>
    /// Passing no converter makes the image visible when the flag at selectedPath is true; passing
    /// BoolInvertConverter makes it visible when the flag is false.
    /// </summary>
    private static TintedImage CreateRadioImage(string selectedPath, string source, IValueConverter? converter)
    {
        // Spans both rows in the Auto column, so the radio sits vertically centred beside the
        // title and description.
        var image = new TintedImage();
        Grid.SetRow(image, 0);
        Grid.SetColumn(image, 1);
        Grid.SetRowSpan(image, 2);
        image.SetBinding(VisualElement.IsVisibleProperty, new Binding(selectedPath, converter: converter));
        image.Source = ImageSource.FromFile(source);
        image.VerticalOptions = LayoutOptions.Center;
        // A dynamic resource, unlike the one-off lookups elsewhere, so the tint follows later
        // changes to Primary-600.
        image.SetDynamicResource(TintedImage.TintColorProperty, "Primary-600");
        return image;
    }

    /// <summary>
    /// Page resources take priority over application resources. Returns null when neither has the
    /// key or no application exists, and the caller's setter then receives null.
    /// </summary>
    private object? LookupStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;
        return Application.Current != null && Application.Current.Resources.TryGetValue(key, out value) ? value : null;
    }

    private static BindingBase TranslateBinding(string key)
    {
        // No service provider is passed, so the returned binding depends only on the key.
        return new TranslateExtension { Text = key }.ProvideValue(null);
    }

    /// <summary>
    /// Registering in the page's name scope is what lets FindByName resolve these elements by their
    /// names.
    /// </summary>
    private static void RegisterElementName(global::Microsoft.Maui.Controls.Internals.INameScope nameScope, string name, Element element)
    {
        nameScope.RegisterName(name, element);
        // An explicit StyleId is kept; the element name is used only as a fallback.
        if (element.StyleId == null)
            element.StyleId = name;
    }
}
