/*
 * Extends ISigner with a Prepare method that receives an AccountType.
 */
using MobileApp.Shared.Models.Accounts.Creation;

namespace MobileApp.Shared.Signers;

public interface IAccountCreationSigner : ISigner
{
    void Prepare(AccountType accountType);
}
