using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Localization;

namespace MobileApp.Shared.ViewModels.Scanning;

/// <summary>
/// What can be paid by scanning (Bancontact, Wero, Payconiq, POM, EPC transfers), with a link to read more.
/// </summary>
public class ScanQrInfoViewModel : BaseViewModel
{
    public ScanQrInfoViewModel()
    {
        ReadMoreCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(async () =>
        {
            try
            {
                await Browser.Default.OpenAsync(MoreInfoLink);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }));
    }

    /// <summary>
    /// The bank's page on mobile payments; the button is hidden without one.
    /// </summary>
    public string MoreInfoLink => AppResources.general_mobile_url;

    public IAsyncRelayCommand ReadMoreCommand { get; }
}
