/*
 * Reads the third-party consents given on one bank account, named by its IBAN, through the
 * consents controller.
 */
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Consents.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Consents.Models;
using ZalriFen.Frontend.Shared.Modules.Consents.Requests;

namespace MobileApp.Shared.Services;

/// <summary>
/// The third parties (PSD2) the user gave access to an account.
/// </summary>
public class ConsentService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IConsentsController consentsController) : BaseService(platform, logHandler, installationProcessor, securityApi), IConsentService
{
    public async Task<IEnumerable<ConsentInfoModel>> GetConsents(string iban)
    {
        var response = await consentsController.GetConsentsBankAccount(new GetConsentsBankAccountRequest { BankAccountNumber = iban });
        // A failed call, a null response or a null list all give an empty sequence, so a failure
        // looks the same as having no consents.
        return response?.ResultCode == GeneralResultCode.Success ? response.Consents ?? [] : [];
    }
}
