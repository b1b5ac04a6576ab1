/*
 * Wraps the mobile payment controller: each method builds one request, awaits it, and turns the
 * response into a ControllerResult whose code decides success. Start, cancel, retrieve and
 * initiate succeed only on one specific server result, mapped through Success, while polling also
 * accepts InProgress. Payment signing and balance display each go through a get-config, a start
 * and a finish call. The start calls add the installation file info and biometric availability,
 * and pass the server's installation-file result to ReplaceInstallationFile. The service keeps no
 * state of its own between calls.
 */
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Communication.Request.SignParameters;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums.Results;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Interfaces;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Requests;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses;

namespace MobileApp.Shared.Services;

/// <summary>
/// Paying in shops and between people (Bancontact): starting a payment from a QR code or link or
/// with a card, following it, signing it, and showing or hiding the balances behind the cards.
/// </summary>
public class MobilePaymentService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IMobilePaymentController mobilePaymentController) : BaseService(platform, logHandler, installationProcessor, securityApi), IMobilePaymentService
{
    public async Task<ControllerResult<StartMobilePaymentResponse>> StartMobilePayment(string userId, MobilePaymentFlow paymentFlow)
    {
        var response = await mobilePaymentController.StartMobilePayment(new StartMobilePaymentRequest { UserId = userId, PaymentFlow = paymentFlow });
        // Only Allowed counts as success; a null response compares unequal and becomes Error.
        return CreateControllerResult(response, response?.Message, Success(response?.ResultCode == StartMobilePaymentResult.Allowed));
    }

    public async Task<ControllerResult<CancelMobilePaymentResponse>> CancelMobilePayment(string hashedId)
    {
        var response = await mobilePaymentController.CancelMobilePayment(new CancelMobilePaymentRequest { PaymentHashedId = hashedId });
        // Only Cancelling counts as success; any other code, or a null response, becomes Error.
        return CreateControllerResult(response, response?.Message, Success(response?.ResultCode == CancelMobilePaymentResult.Cancelling));
    }

    public async Task<ControllerResult<RetrieveMobilePaymentResponse>> RetrieveMobilePayment(string qrData, string deepLinkData)
    {
        // QR data and deep-link data are both passed as given, and this method does not check
        // whether either is set.
        var response = await mobilePaymentController.RetrieveMobilePayment(new RetrieveMobilePaymentRequest { QrData = qrData, DeepLinkData = deepLinkData });
        // Only Retrieving counts as success; everything else becomes Error.
        return CreateControllerResult(response, response?.Message, Success(response?.ResultCode == RetrieveMobilePaymentResult.Retrieving));
    }

    public async Task<ControllerResult<InitiateMobilePaymentResponse>> InitiateMobilePayment(string cardHashedId, decimal amount, string? description)
    {
        var response = await mobilePaymentController.InitiateMobilePayment(new InitiateMobilePaymentRequest { SelectedCardHashedId = cardHashedId, Amount = amount, Description = description });
        // Only Initiating counts as success, and the description may be null.
        return CreateControllerResult(response, response?.Message, Success(response?.ResultCode == InitiateMobilePaymentResult.Initiating));
    }

    /// <summary>
    /// The payment's state; still in progress is no error (the caller polls again).
    /// </summary>
    public async Task<ControllerResult<GetDataMobilePaymentResponse>> GetDataMobilePayment(string paymentHashedId, MobilePaymentPollingAction pollingAction)
    {
        var response = await mobilePaymentController.GetDataMobilePayment(new GetDataMobilePaymentRequest { PaymentHashedId = paymentHashedId, PollingAction = pollingAction });
        // Success and InProgress both map to GeneralResultCode.Success, so the caller can tell
        // them apart only through the response's own ResultCode.
        var isSuccess = response?.ResultCode is GetDataMobilePaymentResult.Success or GetDataMobilePaymentResult.InProgress;
        return CreateControllerResult(response, response?.Message, Success(isSuccess));
    }

    public async Task<ControllerResult<MobilePaymentSignGetConfigResponse>> MobilePaymentSignGetConfig(string paymentHashedId)
    {
        // The message comes from AuthenticationsMessage rather than Message, and the ResultCode is
        // passed through without mapping.
        var response = await mobilePaymentController.MobilePaymentSignGetConfig(new MobilePaymentSignGetConfigRequest { PaymentHashedId = paymentHashedId, BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable() });
        return CreateControllerResult(response, response?.AuthenticationsMessage, response?.ResultCode);
    }

    public async Task<ControllerResult<MobilePaymentSignStartResponse>> MobilePaymentSignStart(string paymentHashedId, string cardHashedId, InfoInstallationFile infoInstallationFile, SignStartRequestParametersBase signStartParameters)
    {
        // The installation file's name and contents both come from infoInstallationFile and are
        // null when it is null. The authentication method is derived from the start parameters by
        // GetAuthenticationMethod.
        var response = await mobilePaymentController.MobilePaymentSignStart(new MobilePaymentSignStartRequest
        {
            PaymentHashedId = paymentHashedId,
            SelectedCardHashedId = cardHashedId,
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable(),
            InstallationFileInfo = GetInstallationFileInfo(infoInstallationFile?.InstallationFileName, infoInstallationFile?.InstallationFileByteArray),
            AuthenticationMethod = GetAuthenticationMethod(signStartParameters),
            SignStartRequestParameters = signStartParameters
        });

        // This runs before the result is built and even for a null response, passing the server's
        // installation-file result with the file name that was sent. Its handling therefore does
        // not depend on the result code.
        ReplaceInstallationFile(response?.InstallationFileResult, infoInstallationFile?.InstallationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<MobilePaymentSignFinishResponse>> MobilePaymentSignFinish(AuthenticationMethod authenticationMethod, SignFinishRequestParametersBase signFinishParameters)
    {
        // The finish request names no payment or card, only the authentication method and the
        // finish parameters.
        var response = await mobilePaymentController.MobilePaymentSignFinish(new MobilePaymentSignFinishRequest { AuthenticationMethod = authenticationMethod, SignFinishRequestParameters = signFinishParameters });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<ShowBalanceSignGetConfigResponse>> ShowBalanceSignGetConfig()
    {
        // Follows the same pattern as MobilePaymentSignGetConfig: AuthenticationsMessage is used
        // as the message and the code is passed through.
        var response = await mobilePaymentController.ShowBalanceSignGetConfig(new ShowBalanceSignGetConfigRequest { BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable() });
        return CreateControllerResult(response, response?.AuthenticationsMessage, response?.ResultCode);
    }

    public async Task<ControllerResult<ShowBalanceSignStartResponse>> ShowBalanceSignStart(List<string> cardHashedIds, List<string> bankAccountNumbers, InfoInstallationFile infoInstallationFile, SignStartRequestParametersBase signStartParameters)
    {
        // Cards and bank accounts are sent as two separate lists; the rest of the request matches
        // the payment sign start.
        var response = await mobilePaymentController.ShowBalanceSignStart(new ShowBalanceSignStartRequest
        {
            CardHashedIds = cardHashedIds,
            BankAccountNumbers = bankAccountNumbers,
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable(),
            InstallationFileInfo = GetInstallationFileInfo(infoInstallationFile?.InstallationFileName, infoInstallationFile?.InstallationFileByteArray),
            AuthenticationMethod = GetAuthenticationMethod(signStartParameters),
            SignStartRequestParameters = signStartParameters
        });

        // As in MobilePaymentSignStart, the installation file result is handled before the result
        // is built, whatever its code.
        ReplaceInstallationFile(response?.InstallationFileResult, infoInstallationFile?.InstallationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<ShowBalanceSignFinishResponse>> ShowBalanceSignFinish(AuthenticationMethod authenticationMethod, SignFinishRequestParametersBase signFinishParameters)
    {
        var response = await mobilePaymentController.ShowBalanceSignFinish(new ShowBalanceSignFinishRequest { AuthenticationMethod = authenticationMethod, SignFinishRequestParameters = signFinishParameters });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<HideBalanceResponse>> HideBalance(List<string> cardHashedIds)
    {
        // Hiding balances has no get-config, start or finish step, unlike showing them.
        var response = await mobilePaymentController.HideBalance(new HideBalanceRequest { CardHashedIds = cardHashedIds });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    private static GeneralResultCode Success(bool isSuccess)
    {
        // Turns a single comparison into Success or Error for CreateControllerResult.
        return isSuccess ? GeneralResultCode.Success : GeneralResultCode.Error;
    }
}
