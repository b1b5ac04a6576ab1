/*
 * Wraps the account-creation calls for the opening flow: allowed types, carousel presentation,
 * conditions and their PDFs, requests under way, and a two-step signed creation. Most calls turn
 * the response, its message and its result code into a ControllerResult through
 * CreateControllerResult. GetCarouselInfo hands back the raw response, and GetPendingAccounts
 * returns a plain list. The signing steps must run in order, because the start response carries
 * the challenge and installation file that the finish step signs with the PIN.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Requests;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Responses;

namespace MobileApp.Shared.Services;

/// <summary>
/// Opening a new account: the types the user may open and how to present them, their conditions,
/// the requests under way and the signed creation.
/// </summary>
public class BankAccountCreationService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IBankAccountCreationController bankAccountCreationController) : BaseService(platform, logHandler, installationProcessor, securityApi), IBankAccountCreationService
{
    public async Task<ControllerResult<GetAllowedBankAccountTypesResponse>> GetAccountTypes()
    {
        var response = await bankAccountCreationController.GetAllowedBankAccountTypes(new GetAllowedBankAccountTypesRequest());
        // A null response passes a null message and a null code to CreateControllerResult.
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public Task<GetBankAccountCarouselConfigResponse> GetCarouselInfo(IEnumerable<BankAccountCreationType> allowedTypes, IEnumerable<BankAccountCategory> allowedCategories = null)
    {
        // allowedTypes must not be null, since ToList is called on it. Null categories stay null
        // in the request.
        return bankAccountCreationController.GetBankAccountCarouselConfig(new GetBankAccountCarouselConfigRequest
        {
            SupportedBankAccountTypes = allowedTypes.ToList(),
            Categories = allowedCategories?.ToList()
        });
    }

    public async Task<ControllerResult<GetBankAccountConditionsResponse>> GetConditions(BankAccountCreationType accountType)
    {
        var response = await bankAccountCreationController.GetBankAccountConditions(new GetBankAccountConditionsRequest { Type = accountType });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<GetBankAccountConditionPdfResponse>> DownloadCondition(ConditionModel condition)
    {
        var response = await bankAccountCreationController.GetBankAccountConditionPdf(new GetBankAccountConditionPdfRequest { Condition = condition });
        var result = CreateControllerResult(response, response?.Message, response?.ResultCode);
        // The condition is marked read or downloaded only after a successful download. The flag is
        // set on the caller's own object, so any list holding that object sees the change.
        if (!result.HasError)
        {
            condition.IsReadOrDownloaded = true;
        }

        return result;
    }

    public async Task<IEnumerable<BankAccountCreationModel>> GetPendingAccounts()
    {
        var response = await bankAccountCreationController.GetBankAccountCreationOverview(new GetBankAccountCreationOverviewRequest());
        // A null response, any code other than Success, or a null list all give an empty sequence.
        return response?.ResultCode == GeneralResultCode.Success ? response.BankAccountCreationOverview ?? [] : [];
    }

    public async Task<ControllerResult<CreateBankAccountSignStartResponse>> StartSigningAccountCreation(BankAccountCreationType accountType, string challenge, string installationFileName, byte[] installationFileBytes)
    {
        // Sends the challenge the client calculated, whether biometric authentication is
        // available, and information about the local installation file.
        var response = await bankAccountCreationController.CreateBankAccountSignStart(new CreateBankAccountSignStartRequest
        {
            Type = accountType,
            ClientCalculatedChallenge = challenge,
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable(),
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileBytes)
        });

        // Runs before the result is built and whatever the result code is. It receives null when
        // there was no response.
        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<CreateBankAccountSignFinishResponse>> FinishSigningAccountCreation(CreateBankAccountSignStartResponse signStartResponse, AuthenticationMethod authenticationMethod, string pin)
    {
        // The signature comes from the PIN, the start response's challenge and its installation
        // file, using the chosen method. signStartResponse must not be null.
        var response = await bankAccountCreationController.CreateBankAccountSignFinish(new CreateBankAccountSignFinishRequest
        {
            Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }
}
