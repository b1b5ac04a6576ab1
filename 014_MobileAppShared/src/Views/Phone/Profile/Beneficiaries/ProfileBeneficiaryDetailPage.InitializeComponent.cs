/*
 * Builds the beneficiary detail page in code. The header holds an avatar, the name, the
 * verification status and transfer and edit buttons. Below it come a personal section and an
 * address section made of bordered label-value cards, all inside a scrolling eight-row grid.
 * Values and commands bind to the view model, mostly through
 * BeneficiaryManager.SelectedBeneficiary; labels are translation bindings, and colours, fonts and
 * converters come from application resources through GetStaticResource. A spinner covers all eight
 * rows while IsLoading is true, and a bottom sheet holding a confirmation control sits over the
 * scroll view in the root grid.
 */
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Shapes;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Common.BottomSheet;
using MobileApp.Shared.ViewModels.Profile.Beneficiaries;

namespace MobileApp.Shared.Views.Phone.Profile.Beneficiaries;

/// <summary>
/// Page for displaying the beneficiary detail.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ProfileBeneficiaryDetailPage : BaseContentPage
{
    /// <summary>
    /// Assigned only inside InitializeComponent, so it stays null until that method has run.
    /// </summary>
    private BottomSheetControl BstConfirmDeletion;

    /// <summary>
    /// Rows are filled in this order: 0 header, 1 and 2 rules, 3 personal section, 4 and 5 rules, 6
    /// address section, 7 closing rule. Adding a row means raising both the loop count of eight and
    /// the spinner's row span of eight.
    /// </summary>
    private void InitializeComponent()
    {
        SetDynamicResource(BaseContentPage.StatusBarColorProperty, "Primary-600");
        SetValue(BaseContentPage.IsDarkStatusBarProperty, true);
        SetBinding(TitleProperty, Translate("profile_beneficiaries_detail_page_title"));

        var deleteItem = new ToolbarItem
        {
            IconImageSource = ImageSource.FromFile("icon_trash_white")
        };
        deleteItem.SetBinding(MenuItem.CommandProperty, new Binding("DeleteCommand"));
        deleteItem.SetBinding(SemanticProperties.DescriptionProperty, Translate("accessibility_profile_beneficiaries_delete"));
        deleteItem.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap"));
        ToolbarItems.Add(deleteItem);

        var contentGrid = new Grid { RowSpacing = 0 };
        contentGrid.SetValue(BackgroundColorProperty, GetStaticResource("Grey"));
        for (var i = 0; i < 8; i++)
        {
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        }

        // Header with avatar, name and actions
        var headerLayout = new StackLayout
        {
            Spacing = 0,
            Padding = new Thickness(16, 24)
        };
        Grid.SetRow(headerLayout, 0);
        headerLayout.SetValue(BackgroundColorProperty, GetStaticResource("White"));

        headerLayout.Children.Add(new MessageControl { Margin = new Thickness(0, 0, 0, 16) });

        var avatarGrid = new Grid
        {
            WidthRequest = 80,
            HeightRequest = 80,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };
        var avatarImage = new Image
        {
            WidthRequest = 33,
            HeightRequest = 33,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            BackgroundColor = Colors.White
        };
        avatarImage.SetDynamicResource(Image.SourceProperty, "IconProfileGradient");
        avatarGrid.Children.Add(avatarImage);
        var avatarBorder = new Ellipse
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            StrokeThickness = 1
        };
        avatarBorder.SetValue(Shape.StrokeProperty, GetStaticResource("Neutral-200"));
        avatarGrid.Children.Add(avatarBorder);
        headerLayout.Children.Add(avatarGrid);

        var nameLabel = new Label
        {
            FontSize = 18,
            Margin = new Thickness(0, 4),
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            HorizontalTextAlignment = TextAlignment.Center
        };
        nameLabel.SetBinding(Label.TextProperty, new Binding("BeneficiaryManager.SelectedBeneficiary.Name"));
        nameLabel.SetValue(Label.TextColorProperty, GetStaticResource("Neutral-900"));
        nameLabel.SetValue(Label.FontFamilyProperty, GetStaticResource("Mulish-700"));
        headerLayout.Children.Add(nameLabel);

        var verificationControl = new BeneficiaryVerificationControl
        {
            HorizontalOptions = LayoutOptions.Center
        };
        verificationControl.SetBinding(IsVisibleProperty, new Binding("BeneficiaryManager.IsVerificationOfPayeeEnabled"));
        verificationControl.SetBinding(BeneficiaryVerificationControl.BeneficiaryVerificationProperty, new Binding("BeneficiaryManager.BeneficiaryVerification"));
        verificationControl.SetBinding(BeneficiaryVerificationControl.MoreInfoCommandProperty, new Binding("BeneficiaryVerificationMoreInfoCommand"));
        verificationControl.SetValue(BeneficiaryVerificationControl.ShowMessageProperty, true);
        headerLayout.Children.Add(verificationControl);

        var transferButton = new BackgroundImageButton
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(0, 16)
        };
        transferButton.SetBinding(BackgroundImageButton.TextProperty, Translate("profile_beneficiaries_detail_transfer"));
        transferButton.SetValue(BackgroundImageButton.IconPositionProperty, GetStaticResource("LeadingIcon"));
        transferButton.SetValue(BackgroundImageButton.ImageSourceProperty, "icon_arrow_up");
        transferButton.SetBinding(BackgroundImageButton.AccessibilityNameProperty, Translate("accessibility_transfer_to_beneficiary"));
        transferButton.SetBinding(BackgroundImageButton.CommandProperty, new Binding("TransferCommand"));
        headerLayout.Children.Add(transferButton);

        var editButton = new ExtendedButton
        {
            ImageSource = ImageSource.FromFile("icon_pen_grey"),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(0)
        };
        editButton.SetBinding(Button.TextProperty, Translate("profile_beneficiaries_detail_edit"));
        editButton.SetValue(StyleProperty, GetStaticResource("SecondaryButtonStyle"));
        editButton.SetValue(ExtendedButton.IconPositionProperty, GetStaticResource("LeadingIcon"));
        editButton.SetBinding(SemanticProperties.DescriptionProperty, Translate("accessibility_edit_beneficiary"));
        editButton.SetBinding(Button.CommandProperty, new Binding("EditCommand"));
        headerLayout.Children.Add(editButton);

        contentGrid.Children.Add(headerLayout);

        contentGrid.Children.Add(CreateRule(1, new Thickness(0)));
        contentGrid.Children.Add(CreateRule(2, new Thickness(0, 24, 0, 0)));

        // Personal details
        var personalLayout = CreateSection(3, "profile_beneficiary_detail_personal");

        personalLayout.Children.Add(CreateDetailCard(
            new Thickness(1),
            new CornerRadius(8, 8, 0, 0),
            CreateDetailValue(
                "profile_beneficiary_detail_account_number",
                "BeneficiaryManager.SelectedBeneficiary.BankAccountNumber",
                GetStaticResource("IbanAccountToStringConverter") as IValueConverter)));

        var bicCard = CreateDetailCard(
            new Thickness(1, 0, 1, 1),
            null,
            CreateDetailValue("profile_beneficiary_detail_bic_swift", "BeneficiaryManager.SelectedBeneficiary.Bic"));
        bicCard.SetBinding(IsVisibleProperty, new Binding(
            "BeneficiaryManager.SelectedBeneficiary.IsIban",
            converter: GetStaticResource("InvertedBoolConverter") as IValueConverter));
        personalLayout.Children.Add(bicCard);

        personalLayout.Children.Add(CreateDetailCard(
            new Thickness(1, 0, 1, 1),
            new CornerRadius(0, 0, 8, 8),
            CreateDetailValue("profile_beneficiary_detail_statement", "BeneficiaryManager.SelectedBeneficiary.DefaultStatement")));

        contentGrid.Children.Add(personalLayout);

        contentGrid.Children.Add(CreateRule(4, new Thickness(0)));
        contentGrid.Children.Add(CreateRule(5, new Thickness(0, 24, 0, 0)));

        // Address details
        var addressLayout = CreateSection(6, "profile_beneficiary_detail_address");

        addressLayout.Children.Add(CreateDetailCard(
            new Thickness(1),
            new CornerRadius(8, 8, 0, 0),
            CreateDetailValue("profile_beneficiary_detail_street", "BeneficiaryManager.SelectedBeneficiary.Address")));

        addressLayout.Children.Add(CreateDetailCard(
            new Thickness(1, 0, 1, 1),
            null,
            CreateDetailValue("profile_beneficiary_detail_zip_code", "BeneficiaryManager.SelectedBeneficiary.PostalCode")));

        addressLayout.Children.Add(CreateDetailCard(
            new Thickness(1, 0, 1, 1),
            null,
            CreateDetailValue("profile_beneficiary_detail_city", "BeneficiaryManager.SelectedBeneficiary.City")));

        addressLayout.Children.Add(CreateDetailCard(
            new Thickness(1, 0, 1, 1),
            new CornerRadius(0, 0, 8, 8),
            CreateDetailValue("profile_beneficiary_detail_country", "BeneficiaryManager.SelectedBeneficiary.Country", showPlaceholder: false)));

        contentGrid.Children.Add(addressLayout);

        contentGrid.Children.Add(CreateRule(7, new Thickness(0, 0, 0, 24)));

        var spinner = new Spinner
        {
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };
        Grid.SetRow(spinner, 0);
        Grid.SetRowSpan(spinner, 8);
        spinner.SetBinding(IsVisibleProperty, new Binding("IsLoading"));
        contentGrid.Children.Add(spinner);

        var rootGrid = new Grid();
        rootGrid.Children.Add(new ScrollView { Content = contentGrid });

        BstConfirmDeletion = new BottomSheetControl { ContentHeight = 320 };
        BstConfirmDeletion.SetValue(BottomSheetControl.SheetContentProperty, new ConfirmationControl());
        rootGrid.Children.Add(BstConfirmDeletion);

        Content = rootGrid;
    }

    /// <summary>
    /// Builds a separator rule for a given grid row; the caller places it, so row indexes must stay
    /// within the eight Auto rows defined for the content grid.
    /// </summary>
    private static RuleControl CreateRule(int row, Thickness margin)
    {
        var rule = new RuleControl { Margin = margin };
        Grid.SetRow(rule, row);
        // GetStaticResource returns null for a missing key, so a missing colour leaves the rule
        // without a background instead of failing.
        rule.SetValue(BackgroundColorProperty, GetStaticResource("Neutral-200"));
        return rule;
    }

    /// <summary>
    /// Creates a white padded section with a translated title; detail cards are appended after the
    /// title, so the title is always the first child.
    /// </summary>
    private static StackLayout CreateSection(int row, string titleKey)
    {
        var section = new StackLayout
        {
            Spacing = 0,
            Padding = new Thickness(16, 24)
        };
        // Callers pass 3 for the personal section and 6 for the address section.
        Grid.SetRow(section, row);
        section.SetValue(BackgroundColorProperty, GetStaticResource("White"));

        var title = new Label
        {
            FontSize = 15,
            Margin = new Thickness(0, 0, 0, 16)
        };
        title.SetBinding(Label.TextProperty, Translate(titleKey));
        title.SetValue(Label.TextColorProperty, GetStaticResource("Neutral-900"));
        title.SetValue(Label.FontFamilyProperty, GetStaticResource("Mulish-700"));
        section.Children.Add(title);

        return section;
    }

    /// <summary>
    /// Cards stack with top border only on the first one, so adjacent borders don't double; a null
    /// corner radius leaves the control's default corners for middle cards.
    /// </summary>
    private static ExtendedContentView CreateDetailCard(Thickness borderThickness, CornerRadius? cornerRadius, View content)
    {
        var card = new ExtendedContentView();
        card.SetValue(ExtendedContentView.BorderThicknessProperty, borderThickness);
        // The first card of a section passes corners 8,8,0,0, the last passes 0,0,8,8 and the
        // middle ones pass null, so each section reads as one rounded block.
        if (cornerRadius.HasValue)
        {
            card.SetValue(ExtendedContentView.CornerRadiusProperty, cornerRadius.Value);
        }
        card.SetValue(ExtendedContentView.BorderColorProperty, GetStaticResource("Neutral-200"));
        card.SetValue(ExtendedContentView.ContentBackgroundColorProperty, GetStaticResource("White"));
        card.Content = content;
        return card;
    }

    /// <summary>
    /// Missing values show "-" unless showPlaceholder is false, as for the country field.
    /// </summary>
    private static LabelValueControl CreateDetailValue(string labelKey, string valuePath, IValueConverter converter = null, bool showPlaceholder = true)
    {
        var control = new LabelValueControl();
        control.SetValue(LabelValueControl.IsSelectableProperty, true);
        control.SetBinding(LabelValueControl.LabelTextProperty, Translate(labelKey));
        // Only the account number passes a converter, IbanAccountToStringConverter; every other
        // value binds the raw property.
        control.SetBinding(LabelValueControl.ValueTextProperty, new Binding(valuePath, converter: converter));
        if (showPlaceholder)
        {
            control.SetValue(LabelValueControl.PlaceholderTextProperty, "-");
        }
        control.SetValue(LabelValueControl.BackgroundColorProperty, GetStaticResource("White"));
        return control;
    }

    private static BindingBase Translate(string key)
    {
        // Produces a binding that updates when the app language changes, rather than a fixed
        // string.
        return new TranslateExtension { Text = key }.ProvideValue(null);
    }

    /// <summary>
    /// Returns null when there is no running application or the key is absent, so callers receive
    /// an unset value instead of an exception.
    /// </summary>
    private static object GetStaticResource(string key)
    {
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        return null;
    }
}
