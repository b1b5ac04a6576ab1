/*
 * Extends ISigner with Prepare taking Payconiq intent data from the startup models and a
 * BankAccountModel.
 */
using MobileApp.Shared.Models.Startup;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace MobileApp.Shared.Signers;

public interface IPayconiqEnrollmentSigner : ISigner
{
    void Prepare(PayconiqIntentDataModel intentData, BankAccountModel account);
}
