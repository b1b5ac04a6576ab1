/*
 * Extends ISigner with Prepare taking a BankAccountModel, a postConfirmationPath string and a
 * decimal limit.
 */
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace MobileApp.Shared.Signers;

public interface INewCreditCardSigner : ISigner
{
    void Prepare(BankAccountModel bankAccount, string postConfirmationPath, decimal limit);
}
