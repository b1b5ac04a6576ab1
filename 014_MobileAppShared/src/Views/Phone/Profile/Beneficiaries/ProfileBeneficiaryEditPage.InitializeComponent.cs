/*
 * Builds the beneficiary edit form in code. A scrolling column of personal inputs (name, account,
 * BIC, statement) and address inputs (street, postal code, city, country) fills a star-sized row,
 * with a rule and a confirm button pinned below it. Every input binds to a view-model property and
 * is disabled while IsLoading. The account input resets its validation on focus and validates when
 * typing stops or focus leaves.
 */
namespace MobileApp.Shared.Views.Phone.Profile.Beneficiaries;

using System.Collections.Generic;
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Transfer;
using MobileApp.Shared.ViewModels.Profile.Beneficiaries;

[XamlCompilation(XamlCompilationOptions.Compile)]
[XamlFilePath("Views\\Phone\\Profile\\Beneficiaries\\ProfileBeneficiaryEditPage.xaml")]
public partial class ProfileBeneficiaryEditPage : BaseContentPage
{
    /// <summary>
    /// Characters allowed in name, street, postal code and city; the same pattern is applied to all
    /// four inputs, so a change here affects each of them.
    /// </summary>
    private const string ValidationRegex = "^[0-9a-zA-Z ëéèêàäâùúüïöÿç&/\\#$%_@=()*+-.?{},:;!]*$";

    /// <summary>
    /// Row 0 is star-sized so the scroll view takes the remaining height, while the rule and
    /// confirm button in the Auto rows stay visible. The confirm button greys out through a
    /// DataTrigger that compares the inverted CanConfirm against "True".
    /// </summary>
    private void InitializeComponent()
    {
        SetDynamicResource(StatusBarColorProperty, "Primary-600");
        SetValue(IsDarkStatusBarProperty, true);
        SetBinding(TitleProperty, new Binding("Title"));

        var closeItem = new ToolbarItem();
        closeItem.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("icon_nav_close_white"));
        closeItem.SetBinding(MenuItem.CommandProperty, new Binding("CloseCommand"));
        closeItem.SetBinding(SemanticProperties.DescriptionProperty, Translate("accessibility_close"));
        closeItem.SetBinding(SemanticProperties.HintProperty, Translate("accessibility_double_tap"));
        ToolbarItems.Add(closeItem);

        var grid = new Grid { RowSpacing = 0 };
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        var scrollView = new ScrollView();
        Grid.SetRow(scrollView, 0);

        var content = new StackLayout { Spacing = 0 };
        content.SetValue(VisualElement.BackgroundColorProperty, Resource("Grey"));
        content.HorizontalOptions = LayoutOptions.FillAndExpand;

        // Personal details
        var personalSection = new StackLayout { Spacing = 12, Padding = new Thickness(16, 24) };
        personalSection.SetValue(VisualElement.BackgroundColorProperty, Resource("White"));
        personalSection.Children.Add(new MessageControl());
        personalSection.Children.Add(CreateSectionHeader("profile_beneficiary_edit_personal"));

        var nameInput = new InputControl();
        nameInput.SetBinding(VisualElement.IsEnabledProperty, NotLoadingBinding());
        nameInput.SetBinding(InputControl.LabelTextProperty, Translate("profile_beneficiary_edit_name"));
        nameInput.SetBinding(InputControl.ValueTextProperty, new Binding("NameQuery"));
        nameInput.SetBinding(InputControl.MaxLengthProperty, new Binding("NameLength"));
        nameInput.SetValue(InputControl.ValidationRegexProperty, ValidationRegex);
        personalSection.Children.Add(nameInput);

        var accountInput = new IbanInputControl();
        accountInput.SetBinding(VisualElement.IsEnabledProperty, NotLoadingBinding());
        accountInput.SetBinding(IbanInputControl.LabelTextProperty, Translate("profile_beneficiary_edit_account_number"));
        accountInput.SetBinding(IbanInputControl.ValueTextProperty, new Binding("MaskedAccountQuery"));
        accountInput.SetBinding(IbanInputControl.KeyboardProperty, new Binding("AccountQueryIso", converter: (IValueConverter)Resource("IsoToKeyboardConverter")));
        accountInput.SetBinding(IbanInputControl.ErrorTextProperty, new Binding("AccountQueryError"));
        accountInput.SetBinding(IbanInputControl.FocusedCommandProperty, new Binding("ResetAccountQueryValidationCommand"));
        accountInput.SetBinding(IbanInputControl.UserStoppedTypingCommandProperty, new Binding("ValidateAccountQueryCommand"));
        accountInput.SetBinding(IbanInputControl.UnfocusedCommandProperty, new Binding("ValidateAccountQueryCommand"));
        personalSection.Children.Add(accountInput);

        var bicInput = new InputControl();
        bicInput.SetBinding(VisualElement.IsEnabledProperty, NotLoadingBinding());
        bicInput.SetBinding(InputControl.LabelTextProperty, Translate("profile_beneficiary_edit_bic_swift"));
        bicInput.SetBinding(InputControl.ValueTextProperty, new Binding("Bic"));
        bicInput.SetBinding(VisualElement.IsVisibleProperty, new Binding("BeneficiaryManager.SelectedBeneficiary.IsIban", converter: (IValueConverter)Resource("InvertedBoolConverter")));
        personalSection.Children.Add(bicInput);

        var statementValue = new LabelValueControl();
        statementValue.SetBinding(VisualElement.IsEnabledProperty, NotLoadingBinding());
        statementValue.SetBinding(LabelValueControl.LabelTextProperty, Translate("profile_beneficiary_edit_statement"));
        statementValue.SetBinding(LabelValueControl.ValueTextProperty, new Binding("BeneficiaryManager.Statement", converter: (IValueConverter)Resource("StatementToStringConverter")));
        statementValue.SetBinding(LabelValueControl.TapCommandProperty, new Binding("ToStatementCommand"));
        statementValue.SetValue(LabelValueControl.LineBreakModeProperty, LineBreakMode.WordWrap);
        personalSection.Children.Add(statementValue);

        content.Children.Add(personalSection);

        var personalRule = new RuleControl();
        personalRule.SetValue(VisualElement.BackgroundColorProperty, Resource("Neutral-200"));
        content.Children.Add(personalRule);

        var addressTopRule = new RuleControl { Margin = new Thickness(0, 24, 0, 0) };
        addressTopRule.SetValue(VisualElement.BackgroundColorProperty, Resource("Neutral-200"));
        content.Children.Add(addressTopRule);

        // Address
        var addressSection = new StackLayout { Spacing = 12, Padding = new Thickness(16, 24) };
        addressSection.SetValue(VisualElement.BackgroundColorProperty, Resource("White"));
        addressSection.Children.Add(CreateSectionHeader("profile_beneficiary_edit_address"));

        var streetInput = new InputControl();
        streetInput.SetBinding(VisualElement.IsEnabledProperty, NotLoadingBinding());
        streetInput.SetBinding(InputControl.LabelTextProperty, Translate("profile_beneficiary_edit_street"));
        streetInput.SetBinding(InputControl.ValueTextProperty, new Binding("Street"));
        streetInput.SetValue(InputControl.ValidationRegexProperty, ValidationRegex);
        addressSection.Children.Add(streetInput);

        var postalCodeInput = new InputControl();
        postalCodeInput.SetBinding(VisualElement.IsEnabledProperty, NotLoadingBinding());
        postalCodeInput.SetBinding(InputControl.LabelTextProperty, Translate("profile_beneficiary_edit_postal_code"));
        postalCodeInput.SetBinding(InputControl.ValueTextProperty, new Binding("PostalCode"));
        postalCodeInput.SetValue(InputControl.ValidationRegexProperty, ValidationRegex);
        postalCodeInput.SetValue(InputControl.NumbersAndPunctuationKeyboardProperty, true);
        addressSection.Children.Add(postalCodeInput);

        var cityInput = new InputControl();
        cityInput.SetBinding(VisualElement.IsEnabledProperty, NotLoadingBinding());
        cityInput.SetBinding(InputControl.LabelTextProperty, Translate("profile_beneficiary_edit_city"));
        cityInput.SetBinding(InputControl.ValueTextProperty, new Binding("City"));
        cityInput.SetValue(InputControl.ValidationRegexProperty, ValidationRegex);
        addressSection.Children.Add(cityInput);

        var countryPicker = new LabelValuePickerControl();
        countryPicker.SetBinding(VisualElement.IsEnabledProperty, NotLoadingBinding());
        countryPicker.SetBinding(LabelValuePickerControl.LabelTextProperty, Translate("profile_beneficiary_edit_country"));
        countryPicker.SetBinding(LabelValuePickerControl.ItemsProperty, new Binding("Countries"));
        countryPicker.SetBinding(LabelValuePickerControl.SelectedItemProperty, new Binding("SelectedCountry"));
        addressSection.Children.Add(countryPicker);

        content.Children.Add(addressSection);

        var addressBottomRule = new RuleControl { Margin = new Thickness(0, 0, 0, 24) };
        addressBottomRule.SetValue(VisualElement.BackgroundColorProperty, Resource("Neutral-200"));
        content.Children.Add(addressBottomRule);

        scrollView.Content = content;
        grid.Children.Add(scrollView);

        var footerRule = new RuleControl();
        Grid.SetRow(footerRule, 1);
        footerRule.SetValue(BoxView.ColorProperty, Resource("Neutral-200"));
        grid.Children.Add(footerRule);

        var confirmButton = new Button();
        Grid.SetRow(confirmButton, 2);
        confirmButton.SetValue(VisualElement.StyleProperty, Resource("PrimaryButtonStyle"));
        confirmButton.SetBinding(Button.TextProperty, new Binding("ConfirmText"));
        confirmButton.SetBinding(Button.CommandProperty, new Binding("ConfirmCommand"));
        confirmButton.HorizontalOptions = LayoutOptions.FillAndExpand;
        confirmButton.Margin = new Thickness(16, 8);

        var cannotConfirmTrigger = new DataTrigger(typeof(Button))
        {
            Binding = new Binding("CanConfirm", converter: (IValueConverter)Resource("BoolInvertConverter")),
            Value = "True",
        };
        cannotConfirmTrigger.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Resource("Neutral-500") });
        cannotConfirmTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Resource("Neutral-200") });
        confirmButton.Triggers.Add(cannotConfirmTrigger);
        grid.Children.Add(confirmButton);

        var spinner = new Spinner();
        Grid.SetRow(spinner, 0);
        Grid.SetRowSpan(spinner, 3);
        spinner.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));
        spinner.HorizontalOptions = LayoutOptions.CenterAndExpand;
        spinner.VerticalOptions = LayoutOptions.CenterAndExpand;
        grid.Children.Add(spinner);

        Content = grid;
    }

    private Label CreateSectionHeader(string textKey)
    {
        var label = new Label();
        label.SetBinding(Label.TextProperty, Translate(textKey));
        // Uses the same 15-point size and Mulish-700 font as the section titles on the detail
        // page.
        label.FontSize = 15;
        label.SetValue(Label.TextColorProperty, Resource("Neutral-900"));
        label.SetValue(Label.FontFamilyProperty, Resource("Mulish-700"));
        return label;
    }

    /// <summary>
    /// Every input is disabled while IsLoading is true, so edits cannot be made while the spinner
    /// covers the page.
    /// </summary>
    private Binding NotLoadingBinding() =>
        new Binding("IsLoading", converter: (IValueConverter)Resource("InvertedBoolConverter"));

    private static BindingBase Translate(string key) =>
        new TranslateExtension { Text = key }.ProvideValue(null);

    /// <summary>
    /// Looks up the page's own resources first, then the application's; a key found in neither
    /// throws KeyNotFoundException while the page is being built.
    /// </summary>
    private object Resource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }

        throw new KeyNotFoundException($"StaticResource not found for key {key}");
    }
}
