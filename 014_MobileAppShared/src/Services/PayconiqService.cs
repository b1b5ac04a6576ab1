/*
 * Wraps the Payconiq enrollment calls of the payconiq controller: the KYC information, the
 * accounts that can be enrolled, and a two-step signing of the enrollment. Each method builds a
 * request, awaits the controller and uses null-conditional access on the response, so a null
 * response still yields a result. PayconiqEnrollmentStartSign must run first. Its response
 * supplies the challenge and the installation-file result that PayconiqEnrollmentFinishSign signs
 * with the PIN. The finish step also passes the intent data's State on.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Payconiq;
using MobileApp.Shared.Models.Startup;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Payconiq.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Payconiq.Requests;
using ZalriFen.Frontend.Shared.Modules.Payconiq.Responses;

namespace MobileApp.Shared.Services;

/// <summary>
/// Enrolling an account for Payconiq, which asked for it through a link (the intent data).
/// </summary>
public class PayconiqService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IPayconiqController payconiqController) : BaseService(platform, logHandler, installationProcessor, securityApi), IPayconiqService
{
    public async Task<PayconiqKycInfo> GetPayconiqKycInfo()
    {
        var response = await payconiqController.GetPayconiqKycInfo(new GetPayconiqKycInfoRequest());
        // Copy always gets a new PayconiqKycInfo as its target, so no instance is shared between
        // calls.
        return Copy(CreateControllerResult(response, response?.Message, response?.ResultCode), new PayconiqKycInfo());
    }

    public async Task<ICollection<BankAccountModel>> GetPayconiqEnrollmentBankAccounts()
    {
        var response = await payconiqController.GetPayconiqEnrollmentBankAccounts(new GetPayconiqEnrollmentBankAccountsRequest());
        // A null response, a code other than Success or a null list all give an empty collection.
        // Callers cannot tell a failure from having no account to enroll.
        return response?.ResultCode == GeneralResultCode.Success ? response.EnrollmentBankAccounts ?? [] : [];
    }

    public async Task<ControllerResult<PayconiqEnrollmentSignStartResponse>> PayconiqEnrollmentStartSign(BankAccountModel bankAccount, string installationFileName, byte[] installationFileByteArray)
    {
        var response = await payconiqController.PayconiqEnrollmentSignStart(new PayconiqEnrollmentSignStartRequest
        {
            BankAccountNumber = bankAccount.BankAccountNumberIban,
            ClientCalculatedChallenge = CalculateChallenge(SecurityApi, bankAccount.BankAccountNumberIban),
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable(),
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileByteArray)
        });

        // Runs before the result is built, and also when the response is null, in which case it
        // gets a null installation-file result.
        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<PayconiqEnrollmentSignFinishResponse>> PayconiqEnrollmentFinishSign(PayconiqEnrollmentSignStartResponse signStartResponse, PayconiqIntentDataModel? payconiqIntentData, string pin, AuthenticationMethod authenticationMethod)
    {
        // The signature covers the challenge and installation-file result of the start response,
        // so signStartResponse must be the one PayconiqEnrollmentStartSign returned for this
        // enrollment.
        var response = await payconiqController.PayconiqEnrollmentSignFinish(new PayconiqEnrollmentSignFinishRequest
        {
            Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod,
            State = payconiqIntentData?.State
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }
}
