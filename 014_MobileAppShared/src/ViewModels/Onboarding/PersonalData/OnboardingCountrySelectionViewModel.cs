/*
 * Lists countries from the onboarding service as selectable items and stores the chosen name in
 * the manager's CountryOfBirth, which the creation step later matches by name. On appearing, it
 * replaces the list on the dispatcher. If no country is stored yet, it defaults to the first one,
 * then marks the matching item as selected. Choosing an item moves the IsSelected mark, stores its
 * Title, and re-evaluates NextCommand. NextCommand is enabled only while CountryOfBirth is not
 * blank and pushes the temporary office selection page.
 */
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Services;
using Microsoft.Maui.Controls;
using System.Collections.ObjectModel;
using DrameLix.Extensions;

namespace MobileApp.Shared.ViewModels.Onboarding.PersonalData;

public class OnboardingCountrySelectionViewModel : BaseViewModel
{
    private readonly IOnboardingService _onboardingService;
    private IOnboardingManager _onboardingManager;
    private string _title;
    private ObservableCollection<SelectableListItem> _countries;

    /// <summary>
    /// Holds the tapped item only until OnSelectCountry runs, which clears it again. After that,
    /// the IsSelected flags carry the choice.
    /// </summary>
    private SelectableListItem _selectedCountry;

    /// <summary>
    /// Step number shown in Title as "8/MaxProgress".
    /// </summary>
    public int Progress => 8;

    public IOnboardingManager OnboardingManager
    {
        get => _onboardingManager;
        set => SetProperty(ref _onboardingManager, value);
    }

    public string Title
    {
        get => _title;
        set => SetProperty(ref _title, value);
    }

    public ObservableCollection<SelectableListItem> Countries
    {
        get => _countries;
        set => SetProperty(ref _countries, value);
    }

    public SelectableListItem SelectedCountry
    {
        get => _selectedCountry;
        set => SetProperty(ref _selectedCountry, value);
    }

    public System.Windows.Input.ICommand SelectCountryCommand { get; }

    public IAsyncRelayCommand NextCommand { get; }

    public OnboardingCountrySelectionViewModel(IOnboardingManager onboardingManager, IOnboardingService onboardingService)
    {
        OnboardingManager = onboardingManager;
        _onboardingService = onboardingService;
        Title = $"{Progress}/{onboardingManager.MaxProgress}";

        SelectCountryCommand = new Command(OnSelectCountry);
        // CanContinue is evaluated again only when NotifyCanExecuteChanged is called, after the
        // default is applied and after each selection.
        NextCommand = new AsyncRelayCommand(OnNext, CanContinue);
    }

    protected override async Task OnAppearingAsync()
    {
        try
        {
            var countries = await _onboardingService.GetCountries();
            var selectableItems = countries.Select(x => new SelectableListItem { Title = x.Name }).ToList();

            // The collection and selection changes run on the dispatcher rather than directly on
            // whatever thread continued after the service call.
            this.GetDispatcher().Dispatch(() =>
            {
                Countries = new ObservableCollection<SelectableListItem>(selectableItems);

                if (countries.Any())
                {
                    // For example, with countries [A, B] and nothing stored, A is stored and Next
                    // becomes enabled. A stored value is never overwritten here.
                    if (string.IsNullOrWhiteSpace(OnboardingManager.Personal.CountryOfBirth))
                    {
                        OnboardingManager.Personal.CountryOfBirth = countries.First().Name;
                        NextCommand.NotifyCanExecuteChanged();
                    }

                    // If the stored name is not in the new list, no item is marked, but
                    // CountryOfBirth keeps that name and Next stays enabled.
                    var selected = Countries.FirstOrDefault(x => x.Title == OnboardingManager.Personal.CountryOfBirth);
                    if (selected != null)
                    {
                        selected.IsSelected = true;
                    }
                }
            });
        }
        catch (Exception exc)
        {
            HandleException(exc);
        }
    }

    private void OnSelectCountry()
    {
        // With no current selection, the only effect of this method is the final null assignment.
        if (SelectedCountry != null)
        {
            // Clears every mark first, so only one item is marked at a time.
            foreach (var country in Countries)
            {
                country.IsSelected = false;
            }

            SelectedCountry.IsSelected = true;
            OnboardingManager.Personal.CountryOfBirth = SelectedCountry.Title;
            NextCommand.NotifyCanExecuteChanged();
        }
        // Cleared on every call, so SelectedCountry only holds a value between a selection and
        // this method.
        SelectedCountry = null;
    }

    private async Task OnNext()
    {
        await ExecuteBlockingAsync(async () =>
        {
            await Shell.Current.GoToAsync("OnboardingTemporaryOfficeSelectionPage");
        });
    }

    private bool CanContinue()
    {
        // Whitespace-only counts as blank, so Next is disabled until a real name is stored.
        return !string.IsNullOrWhiteSpace(OnboardingManager.Personal.CountryOfBirth);
    }
}
