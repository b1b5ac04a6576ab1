/*
 * Extends ISigner with Prepare taking a bank account number and postConfirmationPath string.
 */
namespace MobileApp.Shared.Signers;

public interface INewCardSigner : ISigner
{
    void Prepare(string bankAccountNumber, string postConfirmationPath);
}
