/*
 * Declares the asynchronous operations for mobile payments and for showing or hiding balances,
 * each returning a ControllerResult around a module response. Payments are addressed by hashed ids
 * once they exist: one can be started for a user and flow, retrieved from scanned data, initiated
 * against a card, polled, cancelled and signed. Signing runs in three calls: get-config, start,
 * then finish. Show-balance signing follows the same shape for lists of card ids and account
 * numbers, while HideBalance takes only card ids and has no signing step.
 */
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Communication.Request.SignParameters;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses;

namespace MobileApp.Shared.Services;

public interface IMobilePaymentService
{
    Task<ControllerResult<StartMobilePaymentResponse>> StartMobilePayment(string userId, MobilePaymentFlow paymentFlow);
    Task<ControllerResult<CancelMobilePaymentResponse>> CancelMobilePayment(string hashedId);
    /// <summary>
    /// Both inputs are non-nullable strings, so a caller holding only QR data or only deep-link
    /// data still has to pass a value for the other.
    /// </summary>
    Task<ControllerResult<RetrieveMobilePaymentResponse>> RetrieveMobilePayment(string qrData, string deepLinkData);
    /// <summary>
    /// The description is the only nullable argument here, and the amount is a decimal, so the
    /// currency value is not rounded as a binary float.
    /// </summary>
    Task<ControllerResult<InitiateMobilePaymentResponse>> InitiateMobilePayment(string cardHashedId, decimal amount, string? description);
    Task<ControllerResult<GetDataMobilePaymentResponse>> GetDataMobilePayment(string paymentHashedId, MobilePaymentPollingAction pollingAction);
    Task<ControllerResult<MobilePaymentSignGetConfigResponse>> MobilePaymentSignGetConfig(string paymentHashedId);
    Task<ControllerResult<MobilePaymentSignStartResponse>> MobilePaymentSignStart(string paymentHashedId, string cardHashedId, InfoInstallationFile infoInstallationFile, SignStartRequestParametersBase signStartParameters);
    /// <summary>
    /// Unlike the start call, finish takes no payment or card id, so anything linking it to the
    /// started signing must travel inside signFinishParameters.
    /// </summary>
    Task<ControllerResult<MobilePaymentSignFinishResponse>> MobilePaymentSignFinish(AuthenticationMethod authenticationMethod, SignFinishRequestParametersBase signFinishParameters);
    Task<ControllerResult<ShowBalanceSignGetConfigResponse>> ShowBalanceSignGetConfig();
    Task<ControllerResult<ShowBalanceSignStartResponse>> ShowBalanceSignStart(List<string> cardHashedIds, List<string> bankAccountNumbers, InfoInstallationFile infoInstallationFile, SignStartRequestParametersBase signStartParameters);
    Task<ControllerResult<ShowBalanceSignFinishResponse>> ShowBalanceSignFinish(AuthenticationMethod authenticationMethod, SignFinishRequestParametersBase signFinishParameters);
    Task<ControllerResult<HideBalanceResponse>> HideBalance(List<string> cardHashedIds);
}
