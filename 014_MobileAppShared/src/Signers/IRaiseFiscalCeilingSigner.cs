/*
 * Extends ISigner with Prepare taking an account number and the raised decimal amount.
 */
namespace MobileApp.Shared.Signers;

public interface IRaiseFiscalCeilingSigner : ISigner
{
    void Prepare(string accountNumber, decimal raisedAmount);
}
