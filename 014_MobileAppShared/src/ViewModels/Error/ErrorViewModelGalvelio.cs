using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Utils;
using DrameLix.Session;

namespace MobileApp.Shared.ViewModels.Error;

/// <summary>
/// The error page: what went wrong (ErrorManager) and the way on: try again when the
/// error offers it, else start the app again; cancel when offered; the contact and status pages
/// of the bank.
/// </summary>
public class ErrorViewModelGalvelio : BaseViewModel
{
    private readonly ISession _session;

    public ErrorViewModelGalvelio(IErrorManager errorManager, ISession session)
    {
        ErrorManager = errorManager;
        _session = session;
        RestartCommand = new RelayCommand(OnRestart);
        RetryCommand = new RelayCommand(OnRetry);
        CancelCommand = new RelayCommand(OnCancel);
        VisitWebsiteContactCommand = new AsyncRelayCommand(() => Browser.Default.OpenAsync(AppResources.error_unknown_action_contact_url));
        VisitWebsiteStatusCommand = new AsyncRelayCommand(() => Browser.Default.OpenAsync(AppResources.general_status_page_url));
    }

    public IErrorManager ErrorManager { get; }

    /// <summary>
    /// The text of the restart button.
    /// </summary>
    public string Action => AppResources.error_unknown_action;

    public IRelayCommand RestartCommand { get; }

    public IRelayCommand RetryCommand { get; }

    public IRelayCommand CancelCommand { get; }

    public IAsyncRelayCommand VisitWebsiteContactCommand { get; }

    public IAsyncRelayCommand VisitWebsiteStatusCommand { get; }

    private void OnRestart()
    {
        ExecuteBlocking(() => AppUtils.Restart(_session));
    }

    private void OnRetry()
    {
        ExecuteBlocking(() => ErrorManager.RetryCallback?.Invoke());
    }

    private void OnCancel()
    {
        ExecuteBlocking(() => ErrorManager.CancelCallback?.Invoke());
    }
}
