/*
 * Holds enrollment state: an authorization code, intent data, a selected bank account and a
 * message. Finish is awaitable and takes no arguments.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using MobileApp.Shared.Models.Startup;

namespace MobileApp.Shared.Managers;

public interface IPayconiqEnrollmentManager
    : IManager
{
    string AuthorizationCode { get; set; }
    PayconiqIntentDataModel IntentData { get; set; }
    BankAccountModel SelectedBankAccount { get; set; }
    MessageModel Message { get; set; }

    Task Finish();
}
