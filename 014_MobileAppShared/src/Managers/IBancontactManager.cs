using System.Threading.Tasks;
using System.ComponentModel;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace MobileApp.Shared.Managers;

/// <summary>
/// Starts a Bancontact payment from a QR code or a deeplink, then handles SCA signing and status
/// polling. RequestedAmount and FreeAmount are nullable decimals, so callers must handle either one
/// being absent.
/// </summary>
public interface IBancontactManager : IManager, INotifyPropertyChanged
{
    /// <summary>
    /// Represents the payment manager.
    /// </summary>
    public IPaymentManager PaymentManager { get; set; }

    /// <summary>
    /// Represents the requested amount.
    /// </summary>
    public decimal? RequestedAmount { get; set; }

    /// <summary>
    /// Represents the free amount.
    /// </summary>
    public decimal? FreeAmount { get; set; }

    /// <summary>
    /// Represents the recipient's name.
    /// </summary>
    public string RecipientName { get; set; }

    /// <summary>
    /// Represents the statement.
    /// </summary>
    public string Statement { get; set; }

    public bool IsReservation { get; set; }

    /// <summary>
    /// Opens the bancontact payment.
    /// </summary>
    /// <param name="qr">The deeplink, provided by Bancontact (to be scanned).</param>
    public Task StartPaymentFromQrCode(string qr);

    /// <summary>
    /// Open the page to validate the deeplink scanned redirecting to SELVEZO, this page will launch the correct FP deeplink that will finish the process.
    /// Once app is sent to background of phone, we will navigate the user to the bancontact if bancontact is found on device.
    /// </summary>
    /// <returns></returns>
    public Task StartPaymentFromDeeplink(string deeplink);

    /// <summary>
    /// Entrypoint for signing of the payment in SELVEZO after a successfull bancontact payment.
    ///
    /// This method will handle the different ways our SCA signing protocol can behave.
    /// </summary>
    /// <returns></returns>
    public Task SignPayment();

    /// <summary>
    /// Starts a thread on background to wait for otp responses from backend.
    /// When certain events occur/signal status changes, navigation will alert the user.
    /// </summary>
    /// <returns></returns>
    public Task StartPollingSignStatus();
}
