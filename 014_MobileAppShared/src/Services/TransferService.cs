/*
 * Wraps the transfer and stored-transfer controllers. Each method builds one request from its
 * arguments, awaits the controller and passes the response, its message and its result code to
 * CreateControllerResult; two methods then hand that result to Copy. A new transfer goes through
 * StartTransferSepa, CheckTransferSepa and StoreTransferSepa, while stored transfers are listed,
 * fetched, deleted, signed and executed. Signing takes two calls in order: a start, whose response
 * carries the installation file result and the challenge data, then a finish that sends the
 * signature or the finish parameters. Every sign-start call passes the response's installation
 * file result to ReplaceInstallationFile under the file name that was sent.
 */
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Transfer.Steps;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using ZalriFen.Frontend.Shared.Communication.Request.SignParameters;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Enums;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Interfaces;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Request;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response;
using ZalriFen.Frontend.Shared.Modules.Transfers.Enums;
using ZalriFen.Frontend.Shared.Modules.Transfers.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Transfers.Models;
using ZalriFen.Frontend.Shared.Modules.Transfers.Request;
using ZalriFen.Frontend.Shared.Modules.Transfers.Response;

namespace MobileApp.Shared.Services;

/// <summary>
/// SEPA transfers: start, check and store a new one, then the stored transfers (to sign, waiting for
/// others, to execute) with their signing and execution.
/// </summary>
public class TransferService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    ITransfersController transfersController, IStoredTransfersController storedTransfersController)
    : BaseService(platform, logHandler, installationProcessor, securityApi), ITransferService
{
    public async Task<StartTransferSepaResult> StartTransferSepa()
    {
        var response = await transfersController.StartTransferSepa(new StartTransferSepaRequest());
        var result = CreateControllerResult(response, response?.Message, response?.ResultCode);

        // Copy gets the controller result and a fresh StartTransferSepaResult, and what it returns
        // becomes this method's result, so callers get the typed result rather than a
        // ControllerResult.
        return Copy(result, new StartTransferSepaResult());
    }

    public async Task<ControllerResult<CheckTransferSepaResponse>> CheckTransferSepa(TransferSepaModel transfer, BeneficiaryType beneficiaryType, string beneficiaryVerificationId)
    {
        var response = await transfersController.CheckTransferSepa(new CheckTransferSepaRequest
        {
            Transfer = transfer,
            BeneficiaryType = beneficiaryType,
            BeneficiaryVerificationHashedId = beneficiaryVerificationId
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    /// <summary>
    /// beneficiary and saveTransferForLater are optional and default to null and false; all six
    /// values go into the request unchanged.
    /// </summary>
    public async Task<ControllerResult<StoreTransferSepaResponse>> StoreTransferSepa(string transferHashedId, string transferToken, BeneficiaryType toType, bool saveBeneficiary, BeneficiaryModel? beneficiary = null, bool saveTransferForLater = false)
    {
        var response = await transfersController.StoreTransferSepa(new StoreTransferSepaRequest
        {
            TransferHashedId = transferHashedId,
            TransferToken = transferToken,
            BeneficiaryType = toType,
            SaveBeneficiary = saveBeneficiary,
            Beneficiary = beneficiary,
            SaveTransferForLater = saveTransferForLater
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<GetStoredTransfersResponse>> GetStoredTransfersToSign()
    {
        // The request is sent empty, with no filter, so the controller alone decides which stored
        // transfers come back.
        var response = await storedTransfersController.GetStoredTransfers(new GetStoredTransfersRequest());
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<GetStoredTransferResult?> GetStoredTransfer(string storedTransferHashedId)
    {
        // Fetches one stored transfer by hashed id through the unsigned-by-id call, then, as in
        // StartTransferSepa, hands the result to Copy with a fresh GetStoredTransferResult.
        var response = await storedTransfersController.GetUnsignedStoredTransferById(new GetUnsignedStoredTransferByIdRequest { HashedId = storedTransferHashedId });
        var result = CreateControllerResult(response, response?.Message, response?.ResultCode);

        return Copy(result, new GetStoredTransferResult());
    }

    public async Task<ControllerResult<DeleteStoredTransferResponse>> DeleteStoredTransfers(params string[] storedTransferHashedIds)
    {
        // Both id fields are filled: HashedId only when exactly one id is given, and HashedIds
        // always with the full list. For ("a") the request has HashedId "a" and HashedIds ["a"];
        // for ("a", "b") HashedId is null; with no ids HashedId is null and HashedIds is empty.
        var response = await storedTransfersController.DeleteStoredTransfer(new DeleteStoredTransferRequest
        {
            HashedId = storedTransferHashedIds.Length == 1 ? storedTransferHashedIds[0] : null,
            HashedIds = storedTransferHashedIds.ToList()
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    [Obsolete("Please use StoredTransferScaSignStart")]
    public async Task<ControllerResult<StoredTransferSignStartResponse>> StoredTransferSignStart(List<StoredTransferModel> transfers, DateTime installationFileCurrentTime, string installationFileName, byte[] installationFileByteArray, string? panUcrSigning = null)
    {
        // The challenge values are one "HashedId:Amount" string per transfer, in list order. The
        // amount uses the invariant culture so the text does not change with the device locale
        // (12.5 stays "12.5", never "12,5"). The installation file time follows last, in
        // round-trip "O" format.
        var challenge = CalculateChallenge(SecurityApi, transfers.Select(transfer => transfer.HashedId + ":" + transfer.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture))
            .Append(installationFileCurrentTime.ToString("O")).ToArray<object>());

        // The same challenge also goes into ClientCalculatedChallengeUcr, but only when
        // panUcrSigning is given; otherwise that field stays null.
        var response = await storedTransfersController.StoredTransferSignStart(new StoredTransferSignStartRequest
        {
            HashedIds = transfers.Select(transfer => transfer.HashedId).ToList(),
            ClientCalculatedChallenge = challenge,
            ClientCalculatedChallengeUcr = panUcrSigning == null ? null : challenge,
            SelectedPanUcrSigning = panUcrSigning,
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileByteArray),
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable()
        });

        // Runs before the result is built, and also when response is null, in which case it gets a
        // null installation file result.
        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    [Obsolete("Please use StoredTransferScaSignFinish")]
    public async Task<ControllerResult<StoredTransferSignFinishResponse>> StoredTransferSignFinish(StoredTransferSignStartResponse storedTransferSignStartResponse, string pin, AuthenticationMethod authenticationMethod)
    {
        // The signature is built from the pin, the start response's ChallengeRequestSignatureApp
        // and its installation file result, so this needs the response of the matching
        // StoredTransferSignStart.
        var response = await storedTransfersController.StoredTransferSignFinish(new StoredTransferSignFinishRequest
        {
            Signature = GetSignature(pin, storedTransferSignStartResponse.ChallengeRequestSignatureApp, storedTransferSignStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        // Unlike the other calls, the result code is first turned into an
        // AuthenticationVerifyAction by MapResultCode.
        return CreateControllerResult(response, response?.Message, MapResultCode(response?.ResultCode));
    }

    public async Task<ControllerResult<StoredTransferScaSignGetConfigResponse>> StoredTransferScaSignGetConfig(List<StoredTransferModel> transfers)
    {
        var response = await storedTransfersController.StoredTransferScaSignGetConfig(new StoredTransferScaSignGetConfigRequest
        {
            HashedIds = transfers.Select(transfer => transfer.HashedId).ToList(),
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable()
        });

        // The message passed on is AuthenticationsMessage, not Message as in every other call
        // here.
        return CreateControllerResult(response, response?.AuthenticationsMessage, response?.ResultCode);
    }

    public async Task<ControllerResult<StoredTransferScaSignStartResponse>> StoredTransferScaSignStart(List<StoredTransferModel> transfers, InfoInstallationFile infoInstallationFile, SignStartRequestParametersBase signStartParameters)
    {
        // infoInstallationFile may be null; the null-conditional reads then give
        // GetInstallationFileInfo and ReplaceInstallationFile a null name and a null byte array.
        // GetAuthenticationMethod derives the method from signStartParameters, and the parameters
        // themselves are sent as well.
        var response = await storedTransfersController.StoredTransferScaSignStart(new StoredTransferScaSignStartRequest
        {
            HashedIds = transfers.Select(transfer => transfer.HashedId).ToList(),
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable(),
            InstallationFileInfo = GetInstallationFileInfo(infoInstallationFile?.InstallationFileName, infoInstallationFile?.InstallationFileByteArray),
            AuthenticationMethod = GetAuthenticationMethod(signStartParameters),
            SignStartRequestParameters = signStartParameters
        });

        ReplaceInstallationFile(response?.InstallationFileResult, infoInstallationFile?.InstallationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<StoredTransferScaSignFinishResponse>> StoredTransferScaSignFinish(AuthenticationMethod authenticationMethod, SignFinishRequestParametersBase signFinishParameters)
    {
        // Unlike StoredTransferSignFinish, no signature is built here; the method and the finish
        // parameters are sent exactly as given.
        var response = await storedTransfersController.StoredTransferScaSignFinish(new StoredTransferScaSignFinishRequest
        {
            AuthenticationMethod = authenticationMethod,
            SignFinishRequestParameters = signFinishParameters
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<ExecuteSignedTransferResponse>> ExecuteStoredTransfers(List<string> hashedIds)
    {
        var response = await storedTransfersController.ExecuteSignedTransfer(new ExecuteSignedTransferRequest { HashedIds = hashedIds });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    private static AuthenticationVerifyAction? MapResultCode(StoredTransferSignFinishResultCode? resultCode)
    {
        // Maps the finish code of the obsolete flow: null stays null, Success becomes Success,
        // ErrorRetryAllowed becomes Retry, ErrorBlockInstallation becomes LogoutAndBlock, and any
        // other code becomes Cancelled.
        return resultCode switch
        {
            null => null,
            StoredTransferSignFinishResultCode.Success => AuthenticationVerifyAction.Success,
            StoredTransferSignFinishResultCode.ErrorRetryAllowed => AuthenticationVerifyAction.Retry,
            StoredTransferSignFinishResultCode.ErrorBlockInstallation => AuthenticationVerifyAction.LogoutAndBlock,
            _ => AuthenticationVerifyAction.Cancelled
        };
    }
}
