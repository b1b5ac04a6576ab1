using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Mvvm;

namespace MobileApp.Shared.ViewModels.Accounts.Details.Actions.Consents;

/// <summary>
/// The third parties with access to the account (PSD2 consents); one opens what it may see.
/// </summary>
public class AccountDetailActionConsentsViewModel : BaseViewModel
{
    private bool _isFetching;

    public AccountDetailActionConsentsViewModel(IConsentManager consentManager)
    {
        ConsentManager = consentManager;
        ViewDetailCommand = new AsyncRelayCommand(() => ConsentManager.SelectedConsent == null ? Task.CompletedTask
            : ExecuteBlockingAsync(() => Shell.Current.GoToAsync("AccountDetailActionConsentsDetailPage")));
    }

    public IConsentManager ConsentManager { get; }

    public bool IsFetching
    {
        get => _isFetching;
        private set => SetProperty(ref _isFetching, value);
    }

    /// <summary>
    /// Stops the empty state's spinner once the consents are in.
    /// </summary>
    public IInteraction ForceSpinnerDeactivation { get; } = new Interaction();

    public IAsyncRelayCommand ViewDetailCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        ConsentManager.SelectedConsent = null;
        IsFetching = true;
        try
        {
            await ConsentManager.Init();
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
        finally
        {
            IsFetching = false;
            ForceSpinnerDeactivation.Invoke();
        }
    }
}

/// <summary>
/// What one third party may see of the account, by section.
/// </summary>
public class AccountDetailActionConsentViewModel(IConsentManager consentManager) : BaseViewModel
{
    public IConsentManager ConsentManager { get; } = consentManager;
}
