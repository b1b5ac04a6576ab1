/*
 * Declares SEPA transfer handling. A transfer is started, checked against a beneficiary type and
 * verification id, then stored under a hashed id and token. Stored transfers can be listed,
 * fetched, deleted, signed and executed. Two signing paths exist: the obsolete pair where finish
 * takes the start response and a PIN, and the SCA trio of get-config, start and finish driven by
 * sign parameter objects.
 */
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Transfer.Steps;
using ZalriFen.Frontend.Shared.Communication.Request.SignParameters;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response;
using ZalriFen.Frontend.Shared.Modules.Transfers.Enums;
using ZalriFen.Frontend.Shared.Modules.Transfers.Models;
using ZalriFen.Frontend.Shared.Modules.Transfers.Response;

namespace MobileApp.Shared.Services;

public interface ITransferService
{
    Task<StartTransferSepaResult> StartTransferSepa();
    Task<ControllerResult<CheckTransferSepaResponse>> CheckTransferSepa(TransferSepaModel transfer, BeneficiaryType beneficiaryType, string beneficiaryVerificationId);
    /// <summary>
    /// Only the transfer id, token, beneficiary type and save flag are required; beneficiary
    /// defaults to null and saveTransferForLater to false.
    /// </summary>
    Task<ControllerResult<StoreTransferSepaResponse>> StoreTransferSepa(string transferHashedId, string transferToken, BeneficiaryType toType, bool saveBeneficiary, BeneficiaryModel? beneficiary = null, bool saveTransferForLater = false);
    Task<ControllerResult<GetStoredTransfersResponse>> GetStoredTransfersToSign();
    /// <summary>
    /// Returns null-capable results, so callers must handle a missing stored transfer.
    /// </summary>
    Task<GetStoredTransferResult?> GetStoredTransfer(string storedTransferHashedId);
    /// <summary>
    /// Accepts any number of hashed ids, either as separate arguments or as one array.
    /// </summary>
    Task<ControllerResult<DeleteStoredTransferResponse>> DeleteStoredTransfers(params string[] storedTransferHashedIds);

    /// <summary>
    /// Use compiles with a warning pointing to StoredTransferScaSignStart; panUcrSigning is
    /// optional and defaults to null.
    /// </summary>
    [Obsolete("Please use StoredTransferScaSignStart")]
    Task<ControllerResult<StoredTransferSignStartResponse>> StoredTransferSignStart(List<StoredTransferModel> transfers, DateTime installationFileCurrentTime, string installationFileName, byte[] installationFileByteArray, string? panUcrSigning = null);

    /// <summary>
    /// Takes the response of the obsolete start call, so both obsolete calls must be used together.
    /// </summary>
    [Obsolete("Please use StoredTransferScaSignFinish")]
    Task<ControllerResult<StoredTransferSignFinishResponse>> StoredTransferSignFinish(StoredTransferSignStartResponse storedTransferSignStartResponse, string pin, AuthenticationMethod authenticationMethod);
    
    Task<ControllerResult<StoredTransferScaSignGetConfigResponse>> StoredTransferScaSignGetConfig(List<StoredTransferModel> transfers);
    Task<ControllerResult<StoredTransferScaSignStartResponse>> StoredTransferScaSignStart(List<StoredTransferModel> transfers, InfoInstallationFile infoInstallationFile, SignStartRequestParametersBase signStartParameters);
    /// <summary>
    /// Unlike the obsolete finish, it takes no start response, so any link to the started signing
    /// must travel inside signFinishParameters.
    /// </summary>
    Task<ControllerResult<StoredTransferScaSignFinishResponse>> StoredTransferScaSignFinish(AuthenticationMethod authenticationMethod, SignFinishRequestParametersBase signFinishParameters);
    
    /// <summary>
    /// Executes by hashed ids only, unlike signing, which takes full stored transfer models.
    /// </summary>
    Task<ControllerResult<ExecuteSignedTransferResponse>> ExecuteStoredTransfers(List<string> hashedIds);
}
