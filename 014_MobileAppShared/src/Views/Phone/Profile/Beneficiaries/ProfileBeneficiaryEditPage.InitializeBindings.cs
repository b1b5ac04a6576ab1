/*
 * Connects the beneficiary edit page's controls to its view model in code, one binding or command
 * hook per control. The controls are grouped by form section: title, statement, address, country,
 * name, account number, BIC and the IBAN switch. Most entries bind their read-only state to
 * IsLoading, so the form is locked while loading runs. A few bindings use string paths into the
 * nested BeneficiaryManager object instead of nameof.
 */
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Services.Localization;
using MobileApp.Shared.ViewModels.Profile.Beneficiaries;
using Plugin.Maui.Audio;
using DrameLix.Frontend.Maui.Shared.Maui.Controls.Dropdown;

namespace MobileApp.Shared.Views.Phone.Profile.Beneficiaries;

public partial class ProfileBeneficiaryEditPage
{
    #region Binding (InitializeComponent-Replacement)

    /// <summary>
    /// The bindings that are given only a path have no explicit Source, so they resolve against the
    /// page's BindingContext and start working once that is the view model.
    /// </summary>
    private void InitializeBindings()
    {
        TryBindCommand<ProfileBeneficiaryEditViewModel>(BackCommandBehavior, v => v.CloseCommand);

        TryBindRelativeLayoutLoadingComponent(Content, LoadingComponent);

        LabelTitle.SetBinding(Label.TextProperty, nameof(ProfileBeneficiaryEditViewModel.Title));

        TryBindStandardLabel(StatementLabel, "StatementButton");
        StatementEntry.SetBinding(Entry.IsReadOnlyProperty, nameof(ProfileBeneficiaryEditViewModel.IsLoading));
        // This dotted string path goes through BeneficiaryManager at runtime, so renaming that
        // property is not caught at compile time the way nameof paths are.
        StatementEntry.SetBinding(Entry.TextProperty, "BeneficiaryManager.Statement");
        TryBindCommand<ProfileBeneficiaryEditViewModel>(StatementButton, v => v.ToStatementCommand);
        
        TryBindStandardLabel(StreetLabel, "Street");
        StreetEntry.SetBinding(Entry.IsReadOnlyProperty, nameof(ProfileBeneficiaryEditViewModel.IsLoading));
        StreetEntry.SetBinding(Entry.TextProperty, nameof(ProfileBeneficiaryEditViewModel.Street));
        TryBindStandardLabel(PostalCodeLabel, "PostalCode");
        PostalCodeEntry.SetBinding(Entry.IsReadOnlyProperty, nameof(ProfileBeneficiaryEditViewModel.IsLoading));
        PostalCodeEntry.SetBinding(Entry.TextProperty, nameof(ProfileBeneficiaryEditViewModel.PostalCode));
        TryBindStandardLabel(CityLabel, "City");
        CityEntry.SetBinding(Entry.IsReadOnlyProperty, nameof(ProfileBeneficiaryEditViewModel.IsLoading));
        CityEntry.SetBinding(Entry.TextProperty, nameof(ProfileBeneficiaryEditViewModel.City));

        // Picker has no read-only flag, so its enabled state is the inverse of IsLoading: when
        // IsLoading is true the converter yields false, which disables the picker.
        CountryPicker.SetBinding(Picker.IsEnabledProperty, new Binding(nameof(ProfileBeneficiaryEditViewModel.IsLoading), converter: new InvertedBoolConverter()));
        CountryPicker.SetBinding(Picker.ItemsSourceProperty, nameof(ProfileBeneficiaryEditViewModel.Countries));
        CountryPicker.SetBinding(Picker.SelectedItemProperty, nameof(ProfileBeneficiaryEditViewModel.SelectedCountry));

        TryBindStandardLabel(NameLabel, "Name");
        TryBind(NameEntry, EntryFrame, v => v.NameQuery);
        // The entry's maximum length comes from the view model, so the limit can differ per
        // context without touching the page.
        NameEntry.SetBinding(Entry.MaxLengthProperty, nameof(ProfileBeneficiaryEditViewModel.NameLength));
        NameEntry.SetBinding(Entry.IsReadOnlyProperty, nameof(ProfileBeneficiaryEditViewModel.IsLoading));
        TryBindEntryFrameEventFocusRemoveError(NameEntry, EntryFrame);
        TryBindEntryFrameEventTextChangedRemoveError(NameEntry, EntryFrame);

        TryBindStandardLabel(AccountNumberLabel, "AccountNumberOrIban");
        AccountNumberEntry.SetBinding(Entry.TextProperty, nameof(ProfileBeneficiaryEditViewModel.MaskedAccountQuery));
        AccountNumberIsoLabel.SetBinding(Label.TextProperty, nameof(ProfileBeneficiaryEditViewModel.AccountQueryIso));
        
        TryBindCommand(ValidateAccountQueryButton, v => v.ValidateAccountQueryCommand);
        TryBindValidationErrorHandling(AccountNumberValidationErrorLabel, static v => v.AccountQueryError, static v => v.ResetAccountQueryValidationCommand, AccountNumberValidationContainer);
        
        // The BIC search button runs the same ValidateAccountQueryCommand as
        // ValidateAccountQueryButton. The null-forgiving operator only silences the nullable
        // warning.
        TryBindCommand<ProfileBeneficiaryEditViewModel>(SearchBicButton, v => v.ValidateAccountQueryCommand!);
        BicEntry.SetBinding(Entry.IsReadOnlyProperty, nameof(ProfileBeneficiaryEditViewModel.IsLoading));
        TryBind(BicEntry, BicEntryFrame, v => v.Bic);
        TryBindEntryFrameEventFocusRemoveError(BicEntry, BicEntryFrame);
        TryBindEntryFrameEventTextChangedRemoveError(BicEntry, BicEntryFrame);

        // This path reaches two levels deep, through BeneficiaryManager and then
        // SelectedBeneficiary, to read IsIban.
        IbanSwitch.SetBinding(Switch.IsToggledProperty, "BeneficiaryManager.SelectedBeneficiary.IsIban");
    }

    #endregion
}
