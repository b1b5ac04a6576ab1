/*
 * Reads direct debits and runs the two-step signed change of one. ModifyDirectDebitSignStart sends
 * a challenge computed on the device, the installation file info and whether biometrics are
 * available, then stores the installation file the server returns. ModifyDirectDebitSignFinish
 * must follow with that start response, signing its challenge with the PIN and the chosen
 * authentication method. The list calls return an empty list on any failure.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Interfaces;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Models;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Requests;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Responses;

namespace MobileApp.Shared.Services;

/// <summary>
/// The direct debits on the user's accounts, and refusing or reactivating one (signed).
/// </summary>
public class DirectDebitService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IDirectDebitsController directDebitsController) : BaseService(platform, logHandler, installationProcessor, securityApi), IDirectDebitService
{
    public Task<List<DirectDebitModel>> GetDirectDebits(string iban)
    {
        // A single IBAN is wrapped in a one-element list, so both overloads share one request
        // path.
        return GetDirectDebits([iban]);
    }

    public async Task<List<DirectDebitModel>> GetDirectDebits(List<string> ibans)
    {
        var response = await directDebitsController.GetDirectDebits(new GetDirectDebitsRequest { BankAccountNumbers = ibans });
        // A failure, a null response and a null list all give an empty list.
        return response?.ResultCode == GeneralResultCode.Success ? response.DirectDebits ?? [] : [];
    }

    public async Task<ControllerResult<ModifyDirectDebitSignStartResponse>> ModifyDirectDebitSignStart(DirectDebitModel directDebit, ModifyDirectDebitType type, string installationFileName, byte[] installationFileByteArray)
    {
        // A debit without a bank account leaves this null. The null is then sent both as the
        // account number and into the challenge.
        var bankAccountNumber = directDebit.BankAccount?.BankAccountNumberIban;
        var response = await directDebitsController.ModifyDirectDebitSignStart(new ModifyDirectDebitSignStartRequest
        {
            BankAccountNumber = bankAccountNumber,
            HashedId = directDebit.HashedId,
            ModifyType = type,
            ClientCalculatedChallenge = CalculateChallenge(SecurityApi, bankAccountNumber, directDebit.HashedId, type),
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileByteArray),
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable()
        });

        // This runs before the result is built, whatever the result code, using the file name the
        // caller passed in.
        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<ModifyDirectDebitSignFinishResponse>> ModifyDirectDebitSignFinish(ModifyDirectDebitSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod)
    {
        var response = await directDebitsController.ModifyDirectDebitSignFinish(new ModifyDirectDebitSignFinishRequest
        {
            Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }
}
