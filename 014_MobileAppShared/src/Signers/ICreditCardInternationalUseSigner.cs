/*
 * Extends ISigner with Prepare taking a card PAN and start and end DateTime.
 */
namespace MobileApp.Shared.Signers;

public interface ICreditCardInternationalUseSigner : ISigner
{
    void Prepare(string pan, DateTime startDate, DateTime endDate);
}
