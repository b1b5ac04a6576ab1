/*
 * Shows each KYC question as a list of SelectableListItem options on a shared generic base. A page
 * fills Options when it appears and marks the answers already stored on the manager's KYC object,
 * so going back shows earlier picks. A tap sets Selected and runs Choose, which updates the
 * IsSelected flags, clears Selected and calls the page's OnChosen. Single-choice pages store their
 * answer and move on at once. Multiple-choice pages only re-check a Next command, which stores all
 * chosen items. The questions run occupation, second profession, income sources, other income,
 * income scope and expected activities, then go to the correctness page.
 */
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Services;

namespace MobileApp.Shared.ViewModels.Accounts.Creation.KYC;

/// <summary>
/// A question the bank asks about the user's income and activity before opening an account (know your
/// customer): the options the bank gives, one chosen (or several where allowed), kept in the
/// manager's KYC answers.
/// </summary>
public abstract class KycQuestionViewModel<T>(IAccountCreationManager accountCreationManager) : AccountCreationStepViewModel(accountCreationManager)
{
    private List<SelectableListItem<T>> _options;
    private SelectableListItem<T> _selected;

    protected List<SelectableListItem<T>> Options { get => _options; set => SetProperty(ref _options, value); }

    protected SelectableListItem<T> Selected { get => _selected; set => SetProperty(ref _selected, value); }

    /// <summary>
    /// Several options may be chosen (they toggle).
    /// </summary>
    protected virtual bool Multiple => false;

    /// <summary>
    /// Reads the flags each time it is enumerated, so it reflects the latest taps. Null Options
    /// give an empty sequence.
    /// </summary>
    protected IEnumerable<T> Chosen => (Options ?? []).Where(option => option.IsSelected).Select(option => option.Item);

    /// <summary>
    /// Takes the title from a public string property named Description, found by reflection, or
    /// else from ToString. A null item gets a null title.
    /// </summary>
    protected static SelectableListItem<T> Option(T item, bool selected) => new(item, selected) { Title = item?.GetType().GetProperty("Description")?.GetValue(item) as string ?? item?.ToString() };

    /// <summary>
    /// The option tapped: chosen alone, or toggled where several are allowed.
    /// </summary>
    protected void Choose()
    {
        // A null selection does nothing, including the null that Choose sets below.
        var tapped = Selected;
        if (tapped == null)
        {
            return;
        }

        foreach (var option in Options)
        {
            // Single choice marks the tapped option and clears all others. Multiple choice flips
            // only the tapped one, so tapping a chosen income source unchooses it and the other
            // sources keep their state.
            option.IsSelected = Multiple ? (option == tapped ? !option.IsSelected : option.IsSelected) : option == tapped;
        }

        // Cleared so the same row can be tapped again.
        Selected = null;
        OnChosen();
    }

    protected virtual void OnChosen()
    {
    }
}

public class KycOccupationViewModel : KycQuestionViewModel<ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces.IOccupation>
{
    private readonly IOnboardingService _onboardingService;

    public KycOccupationViewModel(IAccountCreationManager accountCreationManager, IOnboardingService onboardingService) : base(accountCreationManager)
    {
        _onboardingService = onboardingService;
        SelectOccupationCommand = new RelayCommand(Choose);
    }

    public List<SelectableListItem<ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces.IOccupation>> Occupations => Options;

    public SelectableListItem<ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces.IOccupation> SelectedOccupation { get => Selected; set => Selected = value; }

    public IRelayCommand SelectOccupationCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        // On interface types, == compares references. The stored occupation is therefore marked
        // only when the service returns that same object.
        Options = (await _onboardingService.GetOccupations() ?? []).Select(item => Option(item, item == AccountCreationManager.KYC.Occupation)).ToList();
        OnPropertyChanged(nameof(Occupations));
    }

    protected override void OnChosen()
    {
        AccountCreationManager.KYC.Occupation = Chosen.FirstOrDefault();
        // OnChosen returns void, so the navigation is started and not awaited.
        _ = Next("KycSecondaryProfessionPage");
    }
}

/// <summary>
/// Whether the user has a second profession (yes or no).
/// </summary>
public class KycSecondaryProfessionViewModel : KycQuestionViewModel<bool>
{
    public KycSecondaryProfessionViewModel(IAccountCreationManager accountCreationManager) : base(accountCreationManager)
    {
        SelectAnswerCommand = new RelayCommand(Choose);
    }

    public List<SelectableListItem<bool>> Answers => Options;

    public SelectableListItem<bool> SelectedAnswer { get => Selected; set => Selected = value; }

    public IRelayCommand SelectAnswerCommand { get; }

    protected override Task OnAppearingAsync()
    {
        // Built here without reference to any stored answer, so the page always opens with neither
        // option chosen.
        Options = [new(true) { Title = AppResources.general_yes }, new(false) { Title = AppResources.general_no }];
        OnPropertyChanged(nameof(Answers));
        return Task.CompletedTask;
    }

    protected override void OnChosen()
    {
        // Single choice leaves exactly one option chosen after a tap, so this stores the tapped
        // answer.
        AccountCreationManager.KYC.HasSecondaryProfession = Chosen.FirstOrDefault();
        _ = Next("KycIncomeSourcePage");
    }
}

/// <summary>
/// Where the user's income comes from (one or more).
/// </summary>
public class KycIncomeSourceViewModel : KycQuestionViewModel<ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces.IIncomeSource>
{
    private readonly IOnboardingService _onboardingService;

    public KycIncomeSourceViewModel(IAccountCreationManager accountCreationManager, IOnboardingService onboardingService) : base(accountCreationManager)
    {
        _onboardingService = onboardingService;
        SelectIncomeSourceCommand = new RelayCommand(Choose);
        NextCommand = new AsyncRelayCommand(() =>
        {
            // Stores a new list of every chosen source. The guard disables the command while
            // nothing is chosen.
            AccountCreationManager.KYC.IncomeSources = Chosen.ToList();
            return Next("KycOtherIncomePage");
        }, () => Chosen.Any());
    }

    protected override bool Multiple => true;

    public List<SelectableListItem<ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces.IIncomeSource>> IncomeSources => Options;

    public SelectableListItem<ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces.IIncomeSource> SelectedIncomeSource { get => Selected; set => Selected = value; }

    public IRelayCommand SelectIncomeSourceCommand { get; }
    public IAsyncRelayCommand NextCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        // Contains uses Equals rather than the == of the single-choice pages. It needs
        // IncomeSources to be non-null.
        Options = (await _onboardingService.GetIncomeSources() ?? []).Select(item => Option(item, AccountCreationManager.KYC.IncomeSources.Contains(item))).ToList();
        OnPropertyChanged(nameof(IncomeSources));
        // Re-checked after loading, because stored answers may already enable Next.
        NextCommand.NotifyCanExecuteChanged();
    }

    protected override void OnChosen() => NextCommand.NotifyCanExecuteChanged();
}

/// <summary>
/// Whether the user has other income (yes or no).
/// </summary>
public class KycOtherIncomeViewModel : KycQuestionViewModel<bool>
{
    public KycOtherIncomeViewModel(IAccountCreationManager accountCreationManager) : base(accountCreationManager)
    {
        SelectAnswerCommand = new RelayCommand(Choose);
    }

    public List<SelectableListItem<bool>> Answers => Options;

    public SelectableListItem<bool> SelectedAnswer { get => Selected; set => Selected = value; }

    public IRelayCommand SelectAnswerCommand { get; }

    protected override Task OnAppearingAsync()
    {
        Options = [new(true) { Title = AppResources.general_yes }, new(false) { Title = AppResources.general_no }];
        OnPropertyChanged(nameof(Answers));
        return Task.CompletedTask;
    }

    /// <summary>
    /// Any answer leads on to the income scope page.
    /// </summary>
    protected override void OnChosen() => _ = Next("KycIncomeScopePage");
}

/// <summary>
/// How much the user earns (one range).
/// </summary>
public class KycIncomeScopeViewModel : KycQuestionViewModel<ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces.IIncomeScope>
{
    private readonly IOnboardingService _onboardingService;

    public KycIncomeScopeViewModel(IAccountCreationManager accountCreationManager, IOnboardingService onboardingService) : base(accountCreationManager)
    {
        _onboardingService = onboardingService;
        SelectIncomeScopeCommand = new RelayCommand(Choose);
    }

    public List<SelectableListItem<ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces.IIncomeScope>> IncomeScopes => Options;

    public SelectableListItem<ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces.IIncomeScope> SelectedIncomeScope { get => Selected; set => Selected = value; }

    public IRelayCommand SelectIncomeScopeCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        Options = (await _onboardingService.GetIncomeScopes() ?? []).Select(item => Option(item, item == AccountCreationManager.KYC.IncomeScope)).ToList();
        OnPropertyChanged(nameof(IncomeScopes));
    }

    protected override void OnChosen()
    {
        AccountCreationManager.KYC.IncomeScope = Chosen.FirstOrDefault();
        _ = Next("KycExpectedActivityPage");
    }
}

/// <summary>
/// What the user means to do with the account (one or more).
/// </summary>
public class KycExpectedActivityViewModel : KycQuestionViewModel<ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces.IExpectedActivity>
{
    private readonly IOnboardingService _onboardingService;

    public KycExpectedActivityViewModel(IAccountCreationManager accountCreationManager, IOnboardingService onboardingService) : base(accountCreationManager)
    {
        _onboardingService = onboardingService;
        SelectExpectedActivityCommand = new RelayCommand(Choose);
        NextCommand = new AsyncRelayCommand(() =>
        {
            AccountCreationManager.KYC.ExpectedActivities = Chosen.ToList();
            // The last question stores the activities and goes to the correctness page, which
            // saves the whole KYC object when confirmed.
            return Next("AccountCreationCorrectnessPage");
        }, () => Chosen.Any());
    }

    protected override bool Multiple => true;

    public List<SelectableListItem<ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces.IExpectedActivity>> ExpectedActivities => Options;

    public SelectableListItem<ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces.IExpectedActivity> SelectedExpectedActivity { get => Selected; set => Selected = value; }

    public IRelayCommand SelectExpectedActivityCommand { get; }
    public IAsyncRelayCommand NextCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        Options = (await _onboardingService.GetExpectedActivities() ?? []).Select(item => Option(item, AccountCreationManager.KYC.ExpectedActivities.Contains(item))).ToList();
        OnPropertyChanged(nameof(ExpectedActivities));
        NextCommand.NotifyCanExecuteChanged();
    }

    protected override void OnChosen() => NextCommand.NotifyCanExecuteChanged();
}
