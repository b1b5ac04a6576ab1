using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Services;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;

namespace MobileApp.Shared.ViewModels.Onboarding.Office;

/// <summary>
/// The office of the new customer: the offices nearest a postal code, or those whose name or town
/// holds the search text (the remote office too); the chosen office is kept.
/// </summary>
public class OnboardingOfficeSelectionViewModel : OnboardingStepViewModel
{
    private readonly IOfficeService _officeService;
    private string _searchText;
    private List<OfficeInfoModel> _offices = [];
    private OfficeInfoModel _selectedOffice;

    public OnboardingOfficeSelectionViewModel(IOnboardingManager onboardingManager, IOfficeService officeService) : base(onboardingManager, 9)
    {
        _officeService = officeService;
        SearchCommand = new AsyncRelayCommand(Search);
        SelectOfficeCommand = new RelayCommand(() =>
        {
            OnboardingManager.Office = SelectedOffice ?? OnboardingManager.Office;
            NextCommand.NotifyCanExecuteChanged();
        });
        NextCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("OnboardingUSPersonPage")), () => OnboardingManager.Office != null);
    }

    public string SearchText
    {
        get => _searchText;
        set => SetProperty(ref _searchText, value);
    }

    public List<OfficeInfoModel> Offices
    {
        get => _offices;
        set => SetProperty(ref _offices, value);
    }

    public OfficeInfoModel SelectedOffice
    {
        get => _selectedOffice;
        set => SetProperty(ref _selectedOffice, value);
    }

    public IAsyncRelayCommand SearchCommand { get; }

    public IRelayCommand SelectOfficeCommand { get; }

    public IAsyncRelayCommand NextCommand { get; }

    protected override Task OnAppearingAsync()
    {
        SelectedOffice = OnboardingManager.Office;
        NextCommand.NotifyCanExecuteChanged();
        return Search();
    }

    /// <summary>
    /// A postal code gives the nearest offices; any other text searches names and towns.
    /// </summary>
    private async Task Search()
    {
        var text = SearchText?.Trim() ?? string.Empty;
        var offices = text.Length == 4 && text.All(char.IsAsciiDigit) ? await _officeService.GetOfficeSuggestions(text) : await _officeService.SearchOffices(text);
        Offices = offices.ToList();
    }
}

/// <summary>
/// The office choice the flow uses until OnboardingOfficeSelectionPage replaces it.
/// </summary>
public class OnboardingTemporaryOfficeSelectionViewModel(IOnboardingManager onboardingManager, IOfficeService officeService)
    : OnboardingOfficeSelectionViewModel(onboardingManager, officeService);
