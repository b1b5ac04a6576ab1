/*
 * Builds, in code, the page where the user picks a transfer recipient: a search area with name and
 * account inputs, payee-verification feedback and hints, a grouped result list, a
 * save-as-beneficiary checkbox or an empty-accounts card, a confirm button and a warning bottom
 * sheet. The constructor runs the private InitializeComponent, which assembles the layout and
 * keeps the main controls in fields. Nearly every value, command and visibility is bound by name
 * to the TransferToViewModel that serves as BindingContext. Shell navigation passes a "type" query
 * value through the Type property. Text comes from localization bindings made by Translate, and
 * colors, fonts, converters, styles and templates come from application resources through
 * Resource.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Models.Transfer.To;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Common.BottomSheet;
using MobileApp.Shared.ViewControls.Transfer;
using MobileApp.Shared.ViewModels.Transfer;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;

namespace MobileApp.Shared.Views.Phone.Transfer;

[XamlCompilation(XamlCompilationOptions.Compile)]
[QueryProperty(nameof(Type), "type")]
public partial class TransferToPage : BaseContentPage
{
    private const string NameValidationRegex = "^[0-9a-zA-Z ëéèêàäâùúüïöÿç&/\\#$%_@=()*+-.?{},:;!]*$";

    /// <summary>
    /// These references are filled in by InitializeComponent, which the constructor calls, so they
    /// are set once construction finishes; null! only quiets nullable warnings until then.
    /// </summary>
    private SemanticOrderView AccessibilityOrder = null!;
    private Grid ContentContainer = null!;
    private InputControl NameSearch = null!;
    private IbanInputControl IbanSearch = null!;
    private BeneficiaryVerificationControl BeneficiaryVerification = null!;
    private Border SearchInfo = null!;
    private CollectionView CollectionView = null!;
    private BackgroundImageButton ButtonUnknownBeneficiary = null!;
    private BottomSheetControl BeneficiaryVerificationWarningSheet = null!;

    public TransferToPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Write-only query property that Shell sets from the "type" route value. The string must
    /// exactly name a TransferViewModelType member or Enum.Parse throws, and BindingContext must
    /// already be a TransferToViewModel when the value arrives or the cast fails.
    /// </summary>
    public string Type
    {
        set => ((TransferToViewModel)BindingContext).Type = Enum.Parse<Models.Transfer.TransferViewModelType>(value);
    }

    /// <summary>
    /// When an entry is picked in the account input, the earlier verification result is hidden and
    /// reset to Idle before a new search starts, so feedback for the old account does not stay on
    /// screen. The search task is discarded rather than awaited, so the handler returns at once.
    /// </summary>
    private void IbanInputControl_OnSelected(object? sender, IBankModel e)
    {
        BeneficiaryVerification.ShowMessage = false;
        BeneficiaryVerification.BeneficiaryVerificationState = BeneficiaryVerificationState.Idle;
        _ = ((TransferToViewModel)BindingContext).SearchCommand.ExecuteAsync(null);
    }

    /// <summary>
    /// Outer grid rows are: 0 search section, 1 separator, 2 the empty-accounts card and the save
    /// checkbox, which depend on opposite values of CanAddBeneficiary, 3 the list taking the
    /// remaining height, 4 separator, 5 confirm button. The spinner is added last into row 2 with a
    /// span of 4, so it covers rows 2 to 5 and draws above them. A null Items shows the EmptyArray
    /// resource instead. The button reads general_confirm and switches to the new-beneficiary text
    /// while SaveBeneficiary matches "True". The warning sheet shares the root grid cell with the
    /// content, so it lies over it.
    /// </summary>
    private void InitializeComponent()
    {
        SetBinding(TitleProperty, Translate("transfer_to_page_title"));
        Shell.SetTabBarIsVisible(this, false);
        SetValue(Shell.BackgroundColorProperty, Resource("White"));
        SetValue(Shell.ForegroundColorProperty, Resource("Black"));
        SetValue(Shell.TitleColorProperty, Resource("Black"));
        SetValue(BaseContentPage.StatusBarColorProperty, Resource("White"));
        SetValue(BaseContentPage.IsDarkStatusBarProperty, false);

        ContentContainer = new Grid
        {
            RowSpacing = 0,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            }
        };

        ContentContainer.Add(CreateSearchSection(), 0, 0);

        var searchSeparator = new RuleControl
        {
            Margin = new Thickness(0, 0, 0, 12)
        };
        searchSeparator.SetValue(BoxView.ColorProperty, Resource("Neutral-200"));
        ContentContainer.Add(searchSeparator, 0, 1);

        ContentContainer.Add(CreateNoAccountsCard(), 0, 2);
        ContentContainer.Add(CreateSaveBeneficiaryCheckbox(), 0, 2);

        CollectionView = new CollectionView
        {
            ItemTemplate = Resource("TransferToTemplateSelector") as DataTemplate,
            IsGrouped = true,
            SelectionMode = SelectionMode.Single,
            Margin = new Thickness(0, 4, 0, 16)
        };
        CollectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Items") { TargetNullValue = Resource("EmptyArray") });
        CollectionView.SetBinding(SelectableItemsView.SelectedItemProperty, new Binding("SelectedItem"));
        CollectionView.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, new Binding("SelectItemCommand"));
        ContentContainer.Add(CollectionView, 0, 3);

        var buttonSeparator = new RuleControl();
        buttonSeparator.SetValue(VisualElement.BackgroundColorProperty, Resource("Neutral-200"));
        buttonSeparator.SetBinding(IsVisibleProperty, new Binding("CanAddBeneficiary"));
        ContentContainer.Add(buttonSeparator, 0, 4);

        ButtonUnknownBeneficiary = new BackgroundImageButton
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(16, 8)
        };
        ButtonUnknownBeneficiary.SetBinding(BackgroundImageButton.TextProperty, Translate("general_confirm"));
        ButtonUnknownBeneficiary.SetBinding(BackgroundImageButton.CommandProperty, new Binding("SelectUnknownCommand"));
        ButtonUnknownBeneficiary.SetBinding(IsVisibleProperty, new Binding("CanAddBeneficiary"));
        ButtonUnknownBeneficiary.Triggers.Add(new DataTrigger(typeof(BackgroundImageButton))
        {
            Binding = new Binding("SaveBeneficiary"),
            Value = "True",
            Setters =
            {
                new Setter
                {
                    Property = BackgroundImageButton.TextProperty,
                    Value = Translate("transfer_to_new_beneficiary_action")
                }
            }
        });
        ContentContainer.Add(ButtonUnknownBeneficiary, 0, 5);

        var spinner = new Spinner
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        spinner.SetBinding(IsVisibleProperty, new Binding("IsLoading"));
        Grid.SetRowSpan(spinner, 4);
        ContentContainer.Add(spinner, 0, 2);

        AccessibilityOrder = new SemanticOrderView
        {
            Content = ContentContainer
        };

        BeneficiaryVerificationWarningSheet = new BottomSheetControl
        {
            ContentHeight = 580
        };
        BeneficiaryVerificationWarningSheet.SetValue(BottomSheetControl.SheetContentProperty, new BeneficiaryVerificationWarningControl());

        Content = new Grid
        {
            Children =
            {
                AccessibilityOrder,
                BeneficiaryVerificationWarningSheet
            }
        };
    }

    /// <summary>
    /// Returns the vertical stack of message, name input, account input, verification control and
    /// search hint; the inputs, verification control and hint border are also kept in fields.
    /// </summary>
    private StackLayout CreateSearchSection()
    {
        var searchSection = new StackLayout
        {
            Spacing = 8,
            Padding = new Thickness(16, 8)
        };
        // The whole block is hidden while IsSavingFromAccountSelected is true, since the value
        // passes through the BoolInvertConverter resource.
        searchSection.SetBinding(IsVisibleProperty, new Binding("IsSavingFromAccountSelected", converter: Resource("BoolInvertConverter") as IValueConverter));

        searchSection.Children.Add(new MessageControl());

        NameSearch = new InputControl();
        NameSearch.SetBinding(InputControl.LabelTextProperty, Translate("transfer_to_search_label"));
        NameSearch.SetBinding(InputControl.ValueTextProperty, new Binding("NameQuery"));
        NameSearch.SetBinding(InputControl.MaxLengthProperty, new Binding("NameLength"));
        // The pattern is anchored at both ends and uses *, so the whole text must consist of
        // listed characters and empty text matches; inside the class, +-. is a range from + to .
        // that also admits the comma and hyphen.
        NameSearch.SetValue(InputControl.ValidationRegexProperty, NameValidationRegex);
        // Both inputs run the same SearchCommand once the user pauses typing, so either query
        // refreshes the result list.
        NameSearch.SetBinding(InputControl.UserStoppedTypingCommandProperty, new Binding("SearchCommand"));
        NameSearch.SetBinding(InputControl.KeyboardButtonTextProperty, Translate("general_confirm"));
        NameSearch.SetBinding(InputControl.UnFocusCommandProperty, new Binding("UnFocusedCommand"));
        searchSection.Children.Add(NameSearch);

        IbanSearch = new IbanInputControl();
        IbanSearch.SetBinding(IbanInputControl.LabelTextProperty, Translate("transfer_to_account_label"));
        IbanSearch.SetBinding(IbanInputControl.ValueTextProperty, new Binding("MaskedAccountQuery"));
        // The keyboard type follows AccountQueryIso through the IsoToKeyboardConverter resource.
        IbanSearch.SetBinding(IbanInputControl.KeyboardProperty, new Binding("AccountQueryIso", converter: Resource("IsoToKeyboardConverter") as IValueConverter));
        IbanSearch.SetBinding(IbanInputControl.ErrorTextProperty, new Binding("AccountQueryError"));
        IbanSearch.SetBinding(IbanInputControl.UserStoppedTypingCommandProperty, new Binding("SearchCommand"));
        // The validation state is reset on focus and validated again on unfocus, so
        // AccountQueryError reflects an entry the user has left.
        IbanSearch.SetBinding(IbanInputControl.FocusedCommandProperty, new Binding("ResetAccountQueryValidationCommand"));
        IbanSearch.SetBinding(IbanInputControl.UnfocusedCommandProperty, new Binding("ValidateAccountQueryCommand"));
        searchSection.Children.Add(IbanSearch);

        BeneficiaryVerification = new BeneficiaryVerificationControl
        {
            Margin = new Thickness(0, 0, 0, 8)
        };
        BeneficiaryVerification.SetBinding(BeneficiaryVerificationControl.BeneficiaryVerificationProperty, new Binding("BaseTransferManager.BeneficiaryManager.BeneficiaryVerification"));
        BeneficiaryVerification.SetBinding(BeneficiaryVerificationControl.MoreInfoCommandProperty, new Binding("BeneficiaryVerificationMoreInfoCommand"));
        BeneficiaryVerification.SetBinding(BeneficiaryVerificationControl.UseSuggestionCommandProperty, new Binding("UseBeneficiaryVerificationSuggestionCommand"));
        // ShowMessage starts true here; IbanInputControl_OnSelected sets it back to false when an
        // account is picked.
        BeneficiaryVerification.SetValue(BeneficiaryVerificationControl.ShowMessageProperty, true);
        // Visibility takes CanAddBeneficiary and IsVerificationOfPayeeEnabled together through the
        // AllTrueConverter resource.
        BeneficiaryVerification.SetBinding(IsVisibleProperty, new MultiBinding
        {
            Converter = Resource("AllTrueConverter") as IMultiValueConverter,
            Bindings =
            {
                new Binding("CanAddBeneficiary"),
                new Binding("BaseTransferManager.BeneficiaryManager.IsVerificationOfPayeeEnabled")
            }
        });
        searchSection.Children.Add(BeneficiaryVerification);

        SearchInfo = new Border
        {
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            StrokeThickness = 1
        };
        SearchInfo.SetBinding(IsVisibleProperty, new Binding("ShowSearchInfo"));
        SearchInfo.SetValue(Border.StrokeProperty, Resource("Neutral-200"));
        SearchInfo.SetValue(VisualElement.BackgroundColorProperty, Resource("White"));

        // Hint layout: column 0 holds the icon, column 1 the text lines.
        var searchInfoGrid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 12,
            Margin = new Thickness(12),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            }
        };

        var searchIcon = new TintedImage
        {
            Source = ImageSource.FromFile("icon_search"),
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        searchIcon.SetValue(TintedImage.TintColorProperty, Resource("Neutral-500"));
        // The icon spans both rows so it stays beside one or two lines of text.
        Grid.SetRowSpan(searchIcon, 2);
        searchInfoGrid.Add(searchIcon, 0, 0);

        // Row 0 holds a heading shown only while ShowSearchEmpty is true.
        var noBeneficiariesLabel = CreateLabel("transfer_to_no_beneficiaries", "Mulish-700", "Neutral-900");
        noBeneficiariesLabel.SetBinding(IsVisibleProperty, new Binding("ShowSearchEmpty"));
        searchInfoGrid.Add(noBeneficiariesLabel, 1, 0);

        // The two row-1 labels share one cell with opposite visibility on ShowSearchEmpty, so one
        // shows at a time: the type-to-search hint when it is false, the complete-for-new hint
        // when it is true.
        var typeToSearchLabel = CreateLabel("transfer_to_type_to_search", "Mulish-600", "Neutral-700");
        typeToSearchLabel.SetBinding(IsVisibleProperty, new Binding("ShowSearchEmpty", converter: Resource("BoolInvertConverter") as IValueConverter));
        searchInfoGrid.Add(typeToSearchLabel, 1, 1);

        var completeForNewLabel = CreateLabel("transfer_to_complete_for_new", "Mulish-600", "Neutral-700");
        completeForNewLabel.SetBinding(IsVisibleProperty, new Binding("ShowSearchEmpty"));
        searchInfoGrid.Add(completeForNewLabel, 1, 1);

        SearchInfo.Content = searchInfoGrid;
        searchSection.Children.Add(SearchInfo);

        return searchSection;
    }

    /// <summary>
    /// Builds the card shown when no account can be chosen; its visibility combines inverted
    /// HasEligibleAccounts, IsSavingFromAccountSelected and inverted CanAddBeneficiary through the
    /// AllTrueConverter resource.
    /// </summary>
    private Border CreateNoAccountsCard()
    {
        var card = new Border
        {
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            Padding = new Thickness(16),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Style = Resource("CollectionItem") as Style
        };
        card.SetValue(VisualElement.BackgroundColorProperty, Resource("White"));
        // The card is marked as one accessible element so screen readers can reach it.
        AutomationProperties.SetIsInAccessibleTree(card, true);
        card.SetBinding(IsVisibleProperty, new MultiBinding
        {
            Converter = Resource("AllTrueConverter") as IMultiValueConverter,
            Bindings =
            {
                new Binding("HasEligibleAccounts", converter: Resource("BoolInvertConverter") as IValueConverter),
                new Binding("IsSavingFromAccountSelected"),
                new Binding("CanAddBeneficiary", converter: Resource("BoolInvertConverter") as IValueConverter)
            }
        });

        // A 60-unit neutral circle under a 56-unit white circle leaves a 2-unit ring on each side
        // around the coin icon, all centered in one 60 by 60 cell.
        var iconGrid = new Grid
        {
            WidthRequest = 60,
            HeightRequest = 60,
            Padding = new Thickness(0),
            Margin = new Thickness(0),
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        var outerCircle = new Ellipse
        {
            WidthRequest = 60,
            HeightRequest = 60,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        outerCircle.SetValue(Shape.FillProperty, Resource("Neutral-500"));
        iconGrid.Children.Add(outerCircle);

        var innerCircle = new Ellipse
        {
            WidthRequest = 56,
            HeightRequest = 56,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        innerCircle.SetValue(Shape.FillProperty, Resource("White"));
        iconGrid.Children.Add(innerCircle);

        var coinIcon = new TintedImage
        {
            Source = ImageSource.FromFile("icon_coin_stack"),
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        coinIcon.SetValue(TintedImage.TintColorProperty, Resource("Neutral-500"));
        iconGrid.Children.Add(coinIcon);

        var emptyLabel = CreateLabel("empty_state_accounts", "Mulish-700", "Neutral-700");
        emptyLabel.Margin = new Thickness(0, 20, 0, 0);
        emptyLabel.HorizontalTextAlignment = TextAlignment.Center;

        card.Content = new StackLayout
        {
            Spacing = 0,
            Margin = new Thickness(0, 8),
            Children =
            {
                iconGrid,
                emptyLabel
            }
        };

        return card;
    }

    /// <summary>
    /// Wraps a bordered title in a CheckboxControl whose selection is bound to SaveBeneficiary and
    /// which shows only when CanAddBeneficiary is true.
    /// </summary>
    private CheckboxControl CreateSaveBeneficiaryCheckbox()
    {
        var checkbox = new CheckboxControl
        {
            Padding = new Thickness(16, 0),
            Style = Resource("CollectionItem") as Style
        };
        checkbox.SetBinding(IsVisibleProperty, new Binding("CanAddBeneficiary"));
        checkbox.SetBinding(CheckboxControl.IsSelectedProperty, new Binding("SaveBeneficiary"));
        checkbox.SetValue(CheckboxControl.ToggleBehaviourProperty, true);

        var border = new Border
        {
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            StrokeThickness = 1
        };
        border.SetValue(Border.StrokeProperty, Resource("Neutral-200"));
        border.SetValue(VisualElement.BackgroundColorProperty, Resource("White"));
        // The border, not the checkbox, is the accessible element and reads the translated title
        // as its description.
        AutomationProperties.SetIsInAccessibleTree(border, true);
        border.SetBinding(SemanticProperties.DescriptionProperty, Translate("transfer_to_save_beneficiary_title"));
        // While SaveBeneficiary matches "True" the stroke turns White, the same color as the
        // background, so the neutral outline vanishes in the checked state.
        border.Triggers.Add(new DataTrigger(typeof(Border))
        {
            Binding = new Binding("SaveBeneficiary"),
            Value = "True",
            Setters =
            {
                new Setter
                {
                    Property = Border.StrokeProperty,
                    Value = Resource("White")
                }
            }
        });

        var titleLabel = CreateLabel("transfer_to_save_beneficiary_title", "Mulish-700", "Neutral-900");
        titleLabel.Margin = new Thickness(12);
        border.Content = titleLabel;

        checkbox.Content = border;

        return checkbox;
    }

    /// <summary>
    /// Shared label factory: 14-point text bound to the translation of textKey, with font family
    /// and color looked up by key in application resources.
    /// </summary>
    private static Label CreateLabel(string textKey, string fontKey, string colorKey)
    {
        var label = new Label
        {
            FontSize = 14
        };
        label.SetBinding(Label.TextProperty, Translate(textKey));
        label.SetValue(Label.FontFamilyProperty, Resource(fontKey));
        label.SetValue(Label.TextColorProperty, Resource(colorKey));
        return label;
    }

    /// <summary>
    /// Builds a localization binding for a key by asking TranslateExtension for its value directly,
    /// with a null service provider, so controls built in code get translated text.
    /// </summary>
    private static BindingBase Translate(string key)
    {
        return new TranslateExtension { Text = key }.ProvideValue(null!);
    }

    /// <summary>
    /// Looks a key up in the current application's resources and returns null when there is no
    /// current application or the key is absent; callers pass that value straight into SetValue or
    /// as-casts.
    /// </summary>
    private static object? Resource(string key)
    {
        object? value = null;
        Application.Current?.Resources.TryGetValue(key, out value);
        return value;
    }
}
