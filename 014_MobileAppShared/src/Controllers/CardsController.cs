/*
 * Client-side implementation of the card operations interface that turns each interface call into
 * a POST through the web API client held by the base class. Every method is a one-line forwarder:
 * it hands PostAsync the request and response types, a lambda selecting the same-named member of
 * ICardsController, and the caller's request object. The class has no fields of its own, so calls
 * share no state here and this class enforces no order among them. Any sequencing of the Validate,
 * SignStart and SignFinish steps is left to callers and the server.
 */
using System.Linq.Expressions;
using ZalriFen.Frontend.Shared.Modules.Cards.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Cards.Requests;
using ZalriFen.Frontend.Shared.Modules.Cards.Responses;
using QuaroNo;
using DrameLix.Communication;
using DrameLix.Controller;
namespace MobileApp.Shared.Controllers;

/// <summary>
/// ICardsController is both the interface this class implements and the base's type parameter, so
/// every selector lambda is checked against the same interface; a member added to the interface
/// needs a matching forwarder here or the class won't compile.
/// </summary>
internal class CardsController : ClientControllerBase<ICardsController>, ICardsController
{
    /// <summary>
    /// The client is only passed on to the base constructor, and the body is empty, so every
    /// request made by this instance goes through that one client.
    /// </summary>
    public CardsController(IWebApiClient webApiClient) : base(webApiClient)
    {

    }

    /// <summary>
    /// Same pattern for every method below: the generic arguments fix the request and response
    /// types, and the lambda names the target member without being invoked here. The returned task
    /// is the one PostAsync produces. No handling is added, so whatever PostAsync throws or faults
    /// reaches the caller unchanged.
    /// </summary>
    public Task<GetAllCardsResponse> GetAllCards(GetAllCardsRequest request)
        => PostAsync<GetAllCardsRequest, GetAllCardsResponse>((x) => x.GetAllCards, request);

    /// <summary>
    /// Written without parentheses around x, which is the same lambda as in GetAllCards.
    /// </summary>
    public Task<GetConfigNewCardResponse> GetConfigNewCard(GetConfigNewCardRequest request)
        => PostAsync<GetConfigNewCardRequest, GetConfigNewCardResponse>(x => x.GetConfigNewCard, request);

    public Task<GetCreditCardExpensesResponse> GetCreditCardExpenses(GetCreditCardExpensesRequest request)
        => PostAsync<GetCreditCardExpensesRequest, GetCreditCardExpensesResponse>(x => x.GetCreditCardExpenses, request);

    public Task<GetCreditCardStatementsResponse> GetCreditCardStatements(GetCreditCardStatementsRequest request)
        => PostAsync<GetCreditCardStatementsRequest, GetCreditCardStatementsResponse>(x => x.GetCreditCardStatements, request);

    /// <summary>
    /// Fetching a PDF uses the same POST path as the data queries; any document content comes back
    /// inside the typed response object.
    /// </summary>
    public Task<GetCreditCardStatementPdfResponse> GetCreditCardStatementPdf(GetCreditCardStatementPdfRequest request)
        => PostAsync<GetCreditCardStatementPdfRequest, GetCreditCardStatementPdfResponse>(x => x.GetCreditCardStatementPdf, request);

    public Task<GetCreditCardBalanceAndTransactionResponse> GetCreditCardBalanceAndTransaction(GetCreditCardBalanceAndTransactionRequest request)
        => PostAsync<GetCreditCardBalanceAndTransactionRequest, GetCreditCardBalanceAndTransactionResponse>(x => x.GetCreditCardBalanceAndTransaction, request);

    /// <summary>
    /// A modification that has no SignStart/SignFinish pair in this class, unlike the debit limit
    /// change that follows.
    /// </summary>
    public Task<ModifyActivationMaestroRegionResponse> ModifyActivationMaestroRegion(ModifyActivationMaestroRegionRequest request)
        => PostAsync<ModifyActivationMaestroRegionRequest, ModifyActivationMaestroRegionResponse>(x => x.ModifyActivationMaestroRegion, request);

    public Task<GetDebitCardAvailableLimitsResponse> GetDebitCardAvailableLimits(GetDebitCardAvailableLimitsRequest request)
        => PostAsync<GetDebitCardAvailableLimitsRequest, GetDebitCardAvailableLimitsResponse>(x => x.GetDebitCardAvailableLimits, request);

    /// <summary>
    /// Start and finish are separate POSTs. Nothing from the start response is fed into the finish
    /// call here, so the caller must carry whatever the finish request needs.
    /// </summary>
    public Task<ModifyDebitCardLimitsSignStartResponse> ModifyDebitCardLimitsSignStart(ModifyDebitCardLimitsSignStartRequest request)
        => PostAsync<ModifyDebitCardLimitsSignStartRequest, ModifyDebitCardLimitsSignStartResponse>(x => x.ModifyDebitCardLimitsSignStart, request);

    /// <summary>
    /// Takes only its own request object; it does not check that ModifyDebitCardLimitsSignStart was
    /// called first.
    /// </summary>
    public Task<ModifyDebitCardLimitsSignFinishResponse> ModifyDebitCardLimitsSignFinish(ModifyDebitCardLimitsSignFinishRequest request)
        => PostAsync<ModifyDebitCardLimitsSignFinishRequest, ModifyDebitCardLimitsSignFinishResponse>(x => x.ModifyDebitCardLimitsSignFinish, request);

    /// <summary>
    /// A single-step new debit card call exists alongside the RequestNewDebetCardSignStart/Finish
    /// pair below. Each forwards to its own interface member, so choosing between them is up to the
    /// caller.
    /// </summary>
    public Task<RequestNewDebitCardResponse> RequestNewDebitCard(RequestNewDebitCardRequest request)
        => PostAsync<RequestNewDebitCardRequest, RequestNewDebitCardResponse>(x => x.RequestNewDebitCard, request);

    public Task<RequestNewDebetCardSignStartResponse> RequestNewDebetCardSignStart(RequestNewDebetCardSignStartRequest request)
        => PostAsync<RequestNewDebetCardSignStartRequest, RequestNewDebetCardSignStartResponse>(x => x.RequestNewDebetCardSignStart, request);

    /// <summary>
    /// Like every finish call here, it is independent of the matching start call as far as this
    /// class is concerned.
    /// </summary>
    public Task<RequestNewDebetCardSignFinishResponse> RequestNewDebetCardSignFinish(RequestNewDebetCardSignFinishRequest request)
        => PostAsync<RequestNewDebetCardSignFinishRequest, RequestNewDebetCardSignFinishResponse>(x => x.RequestNewDebetCardSignFinish, request);

    /// <summary>
    /// Renewal follows the same two-call start/finish shape as the new debit card request, with its
    /// own request and response types.
    /// </summary>
    public Task<RequestRenewDebetCardSignStartResponse> RequestRenewDebetCardSignStart(RequestRenewDebetCardSignStartRequest request)
        => PostAsync<RequestRenewDebetCardSignStartRequest, RequestRenewDebetCardSignStartResponse>(x => x.RequestRenewDebetCardSignStart, request);

    public Task<RequestRenewDebetCardSignFinishResponse> RequestRenewDebetCardSignFinish(RequestRenewDebetCardSignFinishRequest request)
        => PostAsync<RequestRenewDebetCardSignFinishRequest, RequestRenewDebetCardSignFinishResponse>(x => x.RequestRenewDebetCardSignFinish, request);

    /// <summary>
    /// The debit PIN flow has no Validate step in this class, unlike the credit card PIN flow
    /// further down.
    /// </summary>
    public Task<RequestPinDebetCardSignStartResponse> RequestPinDebetCardSignStart(RequestPinDebetCardSignStartRequest request)
        => PostAsync<RequestPinDebetCardSignStartRequest, RequestPinDebetCardSignStartResponse>(x => x.RequestPinDebetCardSignStart, request);

    public Task<RequestPinDebetCardSignFinishResponse> RequestPinDebetCardSignFinish(RequestPinDebetCardSignFinishRequest request)
        => PostAsync<RequestPinDebetCardSignFinishRequest, RequestPinDebetCardSignFinishResponse>(x => x.RequestPinDebetCardSignFinish, request);

    /// <summary>
    /// Asks for a status validation as a standalone call; its result is returned to the caller and
    /// is not stored or reused by later credit card calls here.
    /// </summary>
    public Task<RequestCreditCardGetStatusValidationResponse> RequestCreditCardGetStatusValidation(RequestCreditCardGetStatusValidationRequest request)
        => PostAsync<RequestCreditCardGetStatusValidationRequest, RequestCreditCardGetStatusValidationResponse>(x => x.RequestCreditCardGetStatusValidation, request);

    /// <summary>
    /// First of five separate calls for a new credit card: Validate, GetConditions,
    /// GetConditionPdf, SignStart, SignFinish. This class enforces no order among them.
    /// </summary>
    public Task<RequestNewCreditCardValidateResponse> RequestNewCreditCardValidate(RequestNewCreditCardValidateRequest request)
        => PostAsync<RequestNewCreditCardValidateRequest, RequestNewCreditCardValidateResponse>(x => x.RequestNewCreditCardValidate, request);

    public Task<RequestNewCreditCardGetConditionsResponse> RequestNewCreditCardGetConditions(RequestNewCreditCardGetConditionsRequest request)
        => PostAsync<RequestNewCreditCardGetConditionsRequest, RequestNewCreditCardGetConditionsResponse>(x => x.RequestNewCreditCardGetConditions, request);

    /// <summary>
    /// Returns the conditions document through the same typed-response path as
    /// GetCreditCardStatementPdf.
    /// </summary>
    public Task<RequestNewCreditCardGetConditionPdfResponse> RequestNewCreditCardGetConditionPdf(RequestNewCreditCardGetConditionPdfRequest request)
        => PostAsync<RequestNewCreditCardGetConditionPdfRequest, RequestNewCreditCardGetConditionPdfResponse>(x => x.RequestNewCreditCardGetConditionPdf, request);

    public Task<RequestNewCreditCardSignStartResponse> RequestNewCreditCardSignStart(RequestNewCreditCardSignStartRequest request)
        => PostAsync<RequestNewCreditCardSignStartRequest, RequestNewCreditCardSignStartResponse>(x => x.RequestNewCreditCardSignStart, request);

    public Task<RequestNewCreditCardSignFinishResponse> RequestNewCreditCardSignFinish(RequestNewCreditCardSignFinishRequest request)
        => PostAsync<RequestNewCreditCardSignFinishRequest, RequestNewCreditCardSignFinishResponse>(x => x.RequestNewCreditCardSignFinish, request);

    /// <summary>
    /// Credit card renewal adds a Validate call before its start/finish pair, which debit renewal
    /// does not have here.
    /// </summary>
    public Task<RequestRenewCreditCardValidateResponse> RequestRenewCreditCardValidate(RequestRenewCreditCardValidateRequest request)
        => PostAsync<RequestRenewCreditCardValidateRequest, RequestRenewCreditCardValidateResponse>(x => x.RequestRenewCreditCardValidate, request);

    public Task<RequestRenewCreditCardSignStartResponse> RequestRenewCreditCardSignStart(RequestRenewCreditCardSignStartRequest request)
        => PostAsync<RequestRenewCreditCardSignStartRequest, RequestRenewCreditCardSignStartResponse>(x => x.RequestRenewCreditCardSignStart, request);

    public Task<RequestRenewCreditCardSignFinishResponse> RequestRenewCreditCardSignFinish(RequestRenewCreditCardSignFinishRequest request)
        => PostAsync<RequestRenewCreditCardSignFinishRequest, RequestRenewCreditCardSignFinishResponse>(x => x.RequestRenewCreditCardSignFinish, request);

    /// <summary>
    /// Credit card PIN requests likewise get a Validate call ahead of SignStart and SignFinish.
    /// </summary>
    public Task<RequestPinCreditCardValidateResponse> RequestPinCreditCardValidate(RequestPinCreditCardValidateRequest request)
        => PostAsync<RequestPinCreditCardValidateRequest, RequestPinCreditCardValidateResponse>(x => x.RequestPinCreditCardValidate, request);

    public Task<RequestPinCreditCardSignStartResponse> RequestPinCreditCardSignStart(RequestPinCreditCardSignStartRequest request)
        => PostAsync<RequestPinCreditCardSignStartRequest, RequestPinCreditCardSignStartResponse>(x => x.RequestPinCreditCardSignStart, request);

    public Task<RequestPinCreditCardSignFinishResponse> RequestPinCreditCardSignFinish(RequestPinCreditCardSignFinishRequest request)
        => PostAsync<RequestPinCreditCardSignFinishRequest, RequestPinCreditCardSignFinishResponse>(x => x.RequestPinCreditCardSignFinish, request);

    /// <summary>
    /// Permanent and temporary limit changes each have separate Validate, SignStart and SignFinish
    /// members, six in total. Mixing a permanent validate with a temporary sign step is not
    /// prevented here.
    /// </summary>
    public Task<ModifyCreditCardPermanentLimitValidateResponse> ModifyCreditCardPermanentLimitValidate(ModifyCreditCardPermanentLimitValidateRequest request)
        => PostAsync<ModifyCreditCardPermanentLimitValidateRequest, ModifyCreditCardPermanentLimitValidateResponse>(x => x.ModifyCreditCardPermanentLimitValidate, request);

    /// <summary>
    /// Temporary-limit counterpart of the permanent validate above, with its own request and
    /// response types.
    /// </summary>
    public Task<ModifyCreditCardTemporaryLimitValidateResponse> ModifyCreditCardTemporaryLimitValidate(ModifyCreditCardTemporaryLimitValidateRequest request)
        => PostAsync<ModifyCreditCardTemporaryLimitValidateRequest, ModifyCreditCardTemporaryLimitValidateResponse>(x => x.ModifyCreditCardTemporaryLimitValidate, request);

    public Task<ModifyCreditCardPermanentLimitSignStartResponse> ModifyCreditCardPermanentLimitSignStart(ModifyCreditCardPermanentLimitSignStartRequest request)
        => PostAsync<ModifyCreditCardPermanentLimitSignStartRequest, ModifyCreditCardPermanentLimitSignStartResponse>(x => x.ModifyCreditCardPermanentLimitSignStart, request);

    public Task<ModifyCreditCardPermanentLimitSignFinishResponse> ModifyCreditCardPermanentLimitSignFinish(ModifyCreditCardPermanentLimitSignFinishRequest request)
        => PostAsync<ModifyCreditCardPermanentLimitSignFinishRequest, ModifyCreditCardPermanentLimitSignFinishResponse>(x => x.ModifyCreditCardPermanentLimitSignFinish, request);

    public Task<ModifyCreditCardTemporaryLimitSignStartResponse> ModifyCreditCardTemporaryLimitSignStart(ModifyCreditCardTemporaryLimitSignStartRequest request)
        => PostAsync<ModifyCreditCardTemporaryLimitSignStartRequest, ModifyCreditCardTemporaryLimitSignStartResponse>(x => x.ModifyCreditCardTemporaryLimitSignStart, request);

    /// <summary>
    /// Last forwarder. A new card operation is added by declaring it on ICardsController and adding
    /// one more line in this same pattern.
    /// </summary>
    public Task<ModifyCreditCardTemporaryLimitSignFinishResponse> ModifyCreditCardTemporaryLimitSignFinish(ModifyCreditCardTemporaryLimitSignFinishRequest request)
        => PostAsync<ModifyCreditCardTemporaryLimitSignFinishRequest, ModifyCreditCardTemporaryLimitSignFinishResponse>(x => x.ModifyCreditCardTemporaryLimitSignFinish, request);
}
