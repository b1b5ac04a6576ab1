/*
 * Backs the communication tab. On each appearance it asks the document manager to count documents.
 * Its commands either route through Shell inside ExecuteBlockingAsync or open a URL from the
 * localized resources in the system browser. Both managers are exposed so the view can bind to
 * their state directly.
 */
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;

namespace MobileApp.Shared.ViewModels.Main;

/// <summary>
/// The communication tab: documents (with how many wait), messages, the user's
/// offices, appointments and the FAQ.
/// </summary>
public class CommunicationViewModel : BaseViewModel
{
    public CommunicationViewModel(IDocumentManager documentManager, ICommunicationManager communicationManager)
    {
        DocumentManager = documentManager;
        CommunicationManager = communicationManager;
        ViewDocumentsCommand = new AsyncRelayCommand(() => Navigate("DocumentListPage"));
        ViewMessagesCommand = new AsyncRelayCommand(() => Navigate("MessageListPage"));
        ViewMyOfficesCommand = new AsyncRelayCommand(() => Navigate("OfficeListPage"));
        ViewAppointmentsCommand = new AsyncRelayCommand(() => Browser.Default.OpenAsync(AppResources.general_mobile_url));
        ViewFaqCommand = new AsyncRelayCommand(() => Browser.Default.OpenAsync(AppResources.general_mobile_url));
    }

    public IDocumentManager DocumentManager { get; }

    public ICommunicationManager CommunicationManager { get; }

    public IAsyncRelayCommand ViewDocumentsCommand { get; }
    public IAsyncRelayCommand ViewMessagesCommand { get; }
    public IAsyncRelayCommand ViewMyOfficesCommand { get; }
    public IAsyncRelayCommand ViewAppointmentsCommand { get; }
    public IAsyncRelayCommand ViewFaqCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        try
        {
            // A failed count goes to HandleException and does not stop the page from appearing.
            await DocumentManager.CountDocuments();
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    }

    /// <summary>
    /// Navigation errors are caught here, so a failing route reaches HandleException and does not
    /// escape the command.
    /// </summary>
    private Task Navigate(string route)
    {
        return ExecuteBlockingAsync(async () =>
        {
            try
            {
                await Shell.Current.GoToAsync(route);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        });
    }
}
