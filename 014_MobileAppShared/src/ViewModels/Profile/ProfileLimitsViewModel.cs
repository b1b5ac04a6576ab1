/*
 * Backs a page that shows daily limits. On appearing it sets IsFetchingLimits, asks the profile
 * manager to load the limits, passes any exception to HandleException, then sets the localized
 * title and clears the flag. IsProfessional arrives as a Shell query parameter, and two commands
 * navigate away.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using System.Threading.Tasks;

namespace MobileApp.Shared.ViewModels.Profile;

[QueryProperty(nameof(IsProfessional), nameof(IsProfessional))]
public partial class ProfileLimitsViewModel(IProfileManager profileManager) : BaseViewModel
{
    public IProfileManager ProfileManager { get; } = profileManager;

    [ObservableProperty]
    private string title;

    /// <summary>
    /// The daily limits are fetched each time the page shows.
    /// </summary>
    protected override async Task OnAppearingAsync()
    {
        IsFetchingLimits = true;
        try
        {
            await ProfileManager.InitDailyLimits();
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }

        // This runs after the catch as well, so the loading flag is cleared even when fetching
        // fails, unless HandleException itself throws.
        Init();
    }

    #region -- Private helpers --

    private void Init()
    {
        Title = AppResources.profile_limits_page_title;

        IsFetchingLimits = false;
    }

    #endregion
    #region Enumerators

    /// <summary>
    /// The explicit values fix each member's integer, so reordering members keeps their numbers.
    /// </summary>
    public enum SMSType
    {
        SMS_ADD_NEW_SIGNATORY = 0,
        SMS_REMOVE_SIGNATORY = 1,
        SMS_EDIT_SIGNATORY = 2,
        SMS_SETTINGS_CHANGES = 3,
        SMS_ADD_NEW_BENEFICIARY = 4,
        SMS_REMOVE_BENEFICIARY = 5,
        SMS_IBAN_VIRTUAL_CARD = 6,
        SMS_VIRTUAL_EXTERNAL_TRANSFER = 7,
        SMS_VIRTUAL_INTERNAL_TRANSFER = 8,
    }

    #endregion

    #region -- Overrides --  

    #endregion

    #region -- Public properties --

    [ObservableProperty]
    private bool isProfessional;

    [ObservableProperty]
    private bool isFetchingLimits;

    #endregion

    #region -- Commands --

    [RelayCommand]
    private async Task GoToOffice() => await Shell.Current.GoToAsync("OfficeListPage");

    /// <summary>
    /// In Shell, ".." pops one page off the navigation stack.
    /// </summary>
    [RelayCommand]
    private async Task GoBack() => await Shell.Current.GoToAsync("..");

    #endregion
}
