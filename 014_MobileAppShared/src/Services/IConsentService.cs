/*
 * Declares one read that returns the consent entries for a bank account given by IBAN.
 */
using ZalriFen.Frontend.Shared.Modules.Consents.Models;

namespace MobileApp.Shared.Services;

public interface IConsentService
{
    Task<IEnumerable<ConsentInfoModel>> GetConsents(string iban);
}
