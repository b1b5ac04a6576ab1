/*
 * Wraps the bank switch controller for the app's screens. Each call builds a request, awaits the
 * controller, and then either filters the response into a plain list or wraps it with
 * CreateControllerResult. The accounts that may receive a switch come from IBankAccountService,
 * not from the controller. Signing an application takes two calls in order:
 * CreateBankSwitchApplicationSignStart, then CreateBankSwitchApplicationSignFinish, which must get
 * the start's response with the chosen authentication method and PIN. The service keeps no fields
 * of its own between calls.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Enums;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Models;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Requests;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Responses;

namespace MobileApp.Shared.Services;

/// <summary>
/// Moving the user's accounts from another bank: the switches under way, the dates allowed, the
/// accounts that may receive one, its conditions, and the signed application.
/// </summary>
public class BankSwitchService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IBankSwitchController bankSwitchController, IBankAccountService bankAccountService)
    : BaseService(platform, logHandler, installationProcessor, securityApi), IBankSwitchService
{
    public async Task<IEnumerable<BankSwitchOverviewModel>> GetPendingBankSwitches()
    {
        var response = await bankSwitchController.GetBankSwitchOverview(new GetBankSwitchOverviewRequest());
        // A null response or any result code other than Success gives an empty list. So does a
        // successful response without an overview. Of the rest, only switches that are Submitted
        // or InProgress are kept, so every other status is dropped.
        return response?.ResultCode == GeneralResultCode.Success
            ? (response.BankSwitchOverview ?? []).Where(overview => overview.BankSwitchStatus is BankSwitchStatus.Submitted or BankSwitchStatus.InProgress).ToList()
            : [];
    }

    public async Task<ControllerResult<GetBankSwitchConfigResponse>> GetBankSwitchConfiguration()
    {
        var response = await bankSwitchController.GetBankSwitchConfig(new GetBankSwitchConfigRequest());
        // This response carries no message, so null is passed as the message. A null response
        // still reaches CreateControllerResult, with a null result code.
        return CreateControllerResult(response, null, response?.ResultCode);
    }

    /// <summary>
    /// The checking and savings accounts the user may switch into.
    /// </summary>
    public async Task<IEnumerable<BankAccountModel>> GetEligibleAccounts()
    {
        var accounts = await bankAccountService.GetAccountsCached(BankAccountCategory.Checking, BankAccountCategory.Saving);
        // An account whose AccessRights is null counts as not permitted, because the
        // null-conditional yields null and ?? turns that into false.
        return accounts.Where(account => account.AccessRights?.Contains(BankAccountAccessRight.BankSwitchToPermitted) ?? false).ToList();
    }

    public async Task<ControllerResult<GetBankSwitchConditionsResponse>> GetConditions(BankSwitchAccountType accountType)
    {
        // The conditions are asked for one kind of account at a time, sent as
        // BankSwitchAccountType.
        var response = await bankSwitchController.GetBankSwitchConditions(new GetBankSwitchConditionsRequest { BankSwitchAccountType = accountType });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<GetBankSwitchConditionsPdfResponse>> DownloadCondition(string conditionId)
    {
        // conditionId is sent unchanged as the request's HashedId.
        var response = await bankSwitchController.GetBankSwitchConditionsPdf(new GetBankSwitchConditionsPdfRequest { HashedId = conditionId });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<ValidateBankSwitchApplicationResponse>> ValidateBankSwitchApplication(BankSwitchApplicationModel bankSwitchApplication)
    {
        // The same application model is sent again to CreateBankSwitchApplicationSignStart,
        // together with a validation id.
        var response = await bankSwitchController.ValidateBankSwitchApplication(new ValidateBankSwitchApplicationRequest { BankSwitchApplication = bankSwitchApplication });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<CreateBankSwitchApplicationSignStartResponse>> CreateBankSwitchApplicationSignStart(BankSwitchApplicationModel bankSwitchApplication, string validationId, string challenge, string installationFileName, byte[] installationFileBytes)
    {
        // The start request carries the client's challenge, whether biometric authentication is
        // available, and the installation file info built from the given name and bytes.
        var response = await bankSwitchController.CreateBankSwitchApplicationSignStart(new CreateBankSwitchApplicationSignStartRequest
        {
            ValidationId = validationId,
            BankSwitchApplication = bankSwitchApplication,
            ClientCalculatedChallenge = challenge,
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable(),
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileBytes)
        });

        // This runs before the result is built, whatever the result code. When the response is
        // null, null is handed on as the file result, under the file name the caller gave.
        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<CreateBankSwitchApplicationSignFinishResponse>> CreateBankSwitchApplicationSignFinish(CreateBankSwitchApplicationSignStartResponse signStartResponse, AuthenticationMethod authenticationMethod, string pin)
    {
        // The signature is made from the PIN plus the start response's Challenge and
        // InstallationFileResult. So signStartResponse must be the non-null response of the
        // matching start call.
        var response = await bankSwitchController.CreateBankSwitchApplicationSignFinish(new CreateBankSwitchApplicationSignFinishRequest
        {
            Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }
}
