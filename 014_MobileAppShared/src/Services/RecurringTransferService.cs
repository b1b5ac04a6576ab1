/*
 * Drives standing orders through the recurring transfers controller. It reads the list for one or
 * more IBANs and finds one transfer by its hashed reference. It also runs the two-step sign flows
 * that create, modify or delete a transfer. Creation and modification depend on an earlier
 * ValidateRecurringTransfer: its validation id goes into both the sign-start request and the
 * client challenge. Each sign start replaces the installation file, and its response must then be
 * passed to the matching sign finish, which signs its challenge with the PIN. Deletion skips
 * validation and uses the transfer's own hashed reference in the challenge.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Interfaces;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Requests;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Responses;

namespace MobileApp.Shared.Services;

/// <summary>
/// Standing orders: the accounts' list, and creating, changing or deleting one. A creation or change
/// is validated first; its sign start refers to that validation.
/// </summary>
public class RecurringTransferService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IRecurringTransfersController recurringTransfersController) : BaseService(platform, logHandler, installationProcessor, securityApi), IRecurringTransferService
{
    public Task<ControllerResult<GetRecurringTransfersBankAccountResponse>> GetRecurringTransfers(string iban)
    {
        // Wraps the single IBAN in a one-element list, so both overloads share one request path.
        return GetRecurringTransfers([iban]);
    }

    public async Task<ControllerResult<GetRecurringTransfersBankAccountResponse>> GetRecurringTransfers(List<string> ibans)
    {
        var response = await recurringTransfersController.GetRecurringTransfersBankAccount(new GetRecurringTransfersBankAccountRequest { BankAccountNumbers = ibans });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<RecurringTransferModel?> GetRecurringTransferByReferenceHashed(string iban, string referenceHashed)
    {
        var result = await GetRecurringTransfers(iban);
        // Returns null both when the call fails and when no transfer has the given hashed
        // reference. If several transfers share that reference, the first one wins.
        return result.HasError ? null : result.Response.RecurringTransfers?.FirstOrDefault(transfer => transfer.ReferenceHashed == referenceHashed);
    }

    public async Task<ControllerResult<StartRecurringTransferResponse>> StartRecurringTransfer()
    {
        var response = await recurringTransfersController.StartRecurringTransfer(new StartRecurringTransferRequest());
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<ValidateRecurringTransferResponse>> ValidateRecurringTransfer(RecurringTransferModel recurringTransfer, string beneficiaryVerificationId)
    {
        var response = await recurringTransfersController.ValidateRecurringTransfer(new ValidateRecurringTransferRequest
        {
            RecurringTransfer = recurringTransfer,
            BeneficiaryVerificationHashedId = beneficiaryVerificationId
        });

        // The server's verdict is added on top of any error CreateControllerResult already
        // reports. It only turns HasError on and never turns it off.
        var result = CreateControllerResult(response, response?.Message, response?.ResultCode);
        // A transfer the server judged invalid cannot be signed.
        result.HasError |= response is { IsValid: false };
        return result;
    }

    public async Task<ControllerResult<CreateRecurringTransferSignStartResponse>> CreateRecurringTransferSignStart(RecurringTransferModel recurringTransfer, string validationId, string installationFileName, byte[] installationFileByteArray)
    {
        var response = await recurringTransfersController.CreateRecurringTransferSignStart(new CreateRecurringTransferSignStartRequest
        {
            ValidationId = validationId,
            ClientCalculatedChallenge = Challenge(recurringTransfer, validationId),
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileByteArray),
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable()
        });

        // Done before the result is built, and with a null installation-file result when the
        // response is null.
        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<CreateRecurringTransferSignFinishResponse>> CreateRecurringTransferSignFinish(CreateRecurringTransferSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod)
    {
        var response = await recurringTransfersController.CreateRecurringTransferSignFinish(new CreateRecurringTransferSignFinishRequest
        {
            Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<ModifyRecurringTransferSignStartResponse>> ModifyRecurringTransferSignStart(RecurringTransferModel recurringTransfer, string validationId, string installationFileName, byte[] installationFileByteArray)
    {
        var response = await recurringTransfersController.ModifyRecurringTransferSignStart(new ModifyRecurringTransferSignStartRequest
        {
            ValidationId = validationId,
            ClientCalculatedChallenge = Challenge(recurringTransfer, validationId),
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileByteArray),
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable()
        });

        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<ModifyRecurringTransferSignFinishResponse>> ModifyRecurringTransferSignFinish(ModifyRecurringTransferSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod)
    {
        var response = await recurringTransfersController.ModifyRecurringTransferSignFinish(new ModifyRecurringTransferSignFinishRequest
        {
            Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<DeleteRecurringTransferSignStartResponse>> DeleteRecurringTransferSignStart(RecurringTransferModel recurringTransfer, string installationFileName, byte[] installationFileByteArray)
    {
        var response = await recurringTransfersController.DeleteRecurringTransferSignStart(new DeleteRecurringTransferSignStartRequest
        {
            BankAccountNumber = recurringTransfer.ReferenceDebitAccountNumber,
            HashedId = recurringTransfer.ReferenceHashed,
            ClientCalculatedChallenge = Challenge(recurringTransfer, recurringTransfer.ReferenceHashed),
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileByteArray),
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable()
        });

        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<DeleteRecurringTransferSignFinishResponse>> DeleteRecurringTransferSignFinish(DeleteRecurringTransferSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod)
    {
        var response = await recurringTransfersController.DeleteRecurringTransferSignFinish(new DeleteRecurringTransferSignFinishRequest
        {
            Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    private string Challenge(RecurringTransferModel recurringTransfer, string reference)
    {
        // The challenge is built from the reference, the amount and the start date, in that order.
        // A null transfer gives null for both the amount and the start date.
        return CalculateChallenge(SecurityApi, reference, recurringTransfer?.Amount, recurringTransfer?.StartDate);
    }
}
