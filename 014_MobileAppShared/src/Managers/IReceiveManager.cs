/*
 * Holds receive state: an amount, accounts and the selected one, a statement, a QR code as bytes,
 * a fixed-account flag and a settable PaymentManager reference. StartReceiving takes an optional
 * bank account, and polling is started and stopped synchronously.
 */
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Models;

namespace MobileApp.Shared.Managers;

public interface IReceiveManager
    : IManager
{
    bool IsQrScanned { get; }
    IPaymentManager PaymentManager { get; set; }
    decimal? Amount { get; set; }
    IEnumerable<MobilePaymentBankAccountModel> Accounts { get; set; }
    MobilePaymentBankAccountModel SelectedAccount { get; set; }
    string Statement { get; set; }
    byte[] QrCode { get; set; }
    bool IsFixedAccount { get; set; }

    Task StartReceiving(BankAccountModel bankAccount = null);
    Task GenerateQrCode();
    void StartPollingBancontactReception();
    void StopPollingBancontactReception();
}
