/*
 * Serves the payment-file screens by forwarding each action to the payment files controller and
 * wrapping the reply with CreateControllerResult. Listing, detail, subset detail, deletion and
 * execution are single calls. Signing takes two steps: PaymentFileSignStart sends the file ids, a
 * challenge computed on the client and the installation file info, then replaces the installation
 * file with the server's result. PaymentFileSignFinish must then sign that start response's
 * challenge with the PIN. Null responses are tolerated through null-conditional access on Message
 * and ResultCode.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Payment;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Interfaces;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses;

namespace MobileApp.Shared.Services;

/// <summary>
/// Payment files (batches of payments of a business): finding them, their details, signing,
/// executing and deleting them.
/// </summary>
public class PaymentService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IPaymentFilesController paymentFilesController) : BaseService(platform, logHandler, installationProcessor, securityApi), IPaymentService
{
    public async Task<ControllerResult<GetPaymentFilesResponse>> GetPaymentFiles(PaymentFilesFilterModel? searchOptions = null)
    {
        // Without a filter every field is sent as null; the request is still made.
        var response = await paymentFilesController.GetPaymentFiles(new GetPaymentFilesRequest
        {
            Name = searchOptions?.Name,
            DateFrom = searchOptions?.DateFrom,
            DateTo = searchOptions?.DateTo,
            StatusList = searchOptions?.StatusList
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<GetPaymentFileDetailResponse>> GetPaymentFileDetail(string hashedIdPaymentFile)
    {
        var response = await paymentFilesController.GetPaymentFileDetail(new GetPaymentFileDetailRequest { HashedIdPaymentFile = hashedIdPaymentFile });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<GetPaymentFileSubsetDetailResponse>> GetPaymentFileSubsetDetail(string hashedIdPaymentFile, string hashedIdPaymentFileSubset)
    {
        // A subset is addressed by both hashed ids, the file's and the subset's.
        var response = await paymentFilesController.GetPaymentFileSubsetDetail(new GetPaymentFileSubsetDetailRequest { HashedIdPaymentFile = hashedIdPaymentFile, HashedIdPaymentFileSubset = hashedIdPaymentFileSubset });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<DeletePaymentFilesResponse>> DeletePaymentFiles(List<string> hashedIds)
    {
        // The ids go out as given in one request, so an empty or repeated list reaches the
        // controller unchanged.
        var response = await paymentFilesController.DeletePaymentFiles(new DeletePaymentFilesRequest { HashedIds = hashedIds });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<SignPaymentFilesSignStartResponse>> PaymentFileSignStart(List<PaymentFileModel> paymentFiles, string installationFileName, byte[] installationFileByteArray)
    {
        var response = await paymentFilesController.SignPaymentFilesSignStart(new SignPaymentFilesSignStartRequest
        {
            HashedIds = paymentFiles.Select(file => file.HashedId).ToList(),
            ClientCalculatedChallenge = CalculateChallenge(SecurityApi, paymentFiles.Select(file => file.HashedId + ":" + file.SumTransactions.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray<object>()),
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileByteArray),
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable()
        });

        // Done before the result is built, and with a null installation-file result when the
        // response is null.
        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<SignPaymentFilesSignFinishResponse>> PaymentFileSignFinish(SignPaymentFilesSignStartResponse signStartResponse, AuthenticationMethod authenticationMethod, string pin)
    {
        // The signature uses the challenge and installation-file result of the start response, so
        // that response must come from PaymentFileSignStart for the same files.
        var response = await paymentFilesController.SignPaymentFilesSignFinish(new SignPaymentFilesSignFinishRequest
        {
            Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<ExecutePaymentFilesResponse>> ExecutePaymentFiles(List<PaymentFileModel> paymentFiles)
    {
        // Only the hashed ids are sent: execution takes no PIN or signature in this method.
        var response = await paymentFilesController.ExecutePaymentFiles(new ExecutePaymentFilesRequest { HashedIds = paymentFiles.Select(file => file.HashedId).ToList() });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }
}
