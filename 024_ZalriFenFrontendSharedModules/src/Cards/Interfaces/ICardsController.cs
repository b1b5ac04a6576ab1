/*
 * Declares the asynchronous card operations a controller exposes. They cover listing cards, credit
 * card expenses, statements and balances, debit card limits and region activation, and debit and
 * credit card requests for new cards, renewals, PINs and limit changes. Every member takes one
 * request object and returns a Task of the response type with the matching name. Write operations
 * are declared as SignStart and SignFinish pairs, and each credit card request and limit flow also
 * has a Validate member; the interface fixes only these signatures.
 */
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Cards.Requests;
using ZalriFen.Frontend.Shared.Modules.Cards.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Interfaces
{
    public interface ICardsController : IController
    {
        Task<GetAllCardsResponse> GetAllCards(GetAllCardsRequest request);
        Task<GetConfigNewCardResponse> GetConfigNewCard(GetConfigNewCardRequest request);
        /// <summary>
        /// Expense, statement and statement PDF reads are separate calls, and none has a SignStart
        /// or SignFinish counterpart.
        /// </summary>
        Task<GetCreditCardExpensesResponse> GetCreditCardExpenses(GetCreditCardExpensesRequest request);
        Task<GetCreditCardStatementsResponse> GetCreditCardStatements(GetCreditCardStatementsRequest request);
        Task<GetCreditCardStatementPdfResponse> GetCreditCardStatementPdf(GetCreditCardStatementPdfRequest request);
        Task<GetCreditCardBalanceAndTransactionResponse> GetCreditCardBalanceAndTransaction(GetCreditCardBalanceAndTransactionRequest request);
        /// <summary>
        /// This member is a single call, unlike the other Modify members, which come as SignStart
        /// and SignFinish pairs.
        /// </summary>
        Task<ModifyActivationMaestroRegionResponse> ModifyActivationMaestroRegion(ModifyActivationMaestroRegionRequest request);
        Task<GetDebitCardAvailableLimitsResponse> GetDebitCardAvailableLimits(GetDebitCardAvailableLimitsRequest request);
        Task<ModifyDebitCardLimitsSignStartResponse> ModifyDebitCardLimitsSignStart(ModifyDebitCardLimitsSignStartRequest request);
        Task<ModifyDebitCardLimitsSignFinishResponse> ModifyDebitCardLimitsSignFinish(ModifyDebitCardLimitsSignFinishRequest request);
        /// <summary>
        /// RequestNewDebitCard is a single call beside the RequestNewDebetCard SignStart and
        /// SignFinish pair below. Both spellings, Debit and Debet, appear in member and type names,
        /// and implementations must match them exactly as declared.
        /// </summary>
        Task<RequestNewDebitCardResponse> RequestNewDebitCard(RequestNewDebitCardRequest request);
        Task<RequestNewDebetCardSignStartResponse> RequestNewDebetCardSignStart(RequestNewDebetCardSignStartRequest request);
        Task<RequestNewDebetCardSignFinishResponse> RequestNewDebetCardSignFinish(RequestNewDebetCardSignFinishRequest request);
        Task<RequestRenewDebetCardSignStartResponse> RequestRenewDebetCardSignStart(RequestRenewDebetCardSignStartRequest request);
        Task<RequestRenewDebetCardSignFinishResponse> RequestRenewDebetCardSignFinish(RequestRenewDebetCardSignFinishRequest request);
        Task<RequestPinDebetCardSignStartResponse> RequestPinDebetCardSignStart(RequestPinDebetCardSignStartRequest request);
        Task<RequestPinDebetCardSignFinishResponse> RequestPinDebetCardSignFinish(RequestPinDebetCardSignFinishRequest request);
        /// <summary>
        /// Credit card status validation is a standalone call with no signing pair of its own.
        /// </summary>
        Task<RequestCreditCardGetStatusValidationResponse> RequestCreditCardGetStatusValidation(RequestCreditCardGetStatusValidationRequest request);
        /// <summary>
        /// A new credit card request is declared in the order Validate, GetConditions,
        /// GetConditionPdf, SignStart, SignFinish; the renew and PIN flows skip the conditions
        /// calls.
        /// </summary>
        Task<RequestNewCreditCardValidateResponse> RequestNewCreditCardValidate(RequestNewCreditCardValidateRequest request);
        Task<RequestNewCreditCardGetConditionsResponse> RequestNewCreditCardGetConditions(RequestNewCreditCardGetConditionsRequest request);
        Task<RequestNewCreditCardGetConditionPdfResponse> RequestNewCreditCardGetConditionPdf(RequestNewCreditCardGetConditionPdfRequest request);
        Task<RequestNewCreditCardSignStartResponse> RequestNewCreditCardSignStart(RequestNewCreditCardSignStartRequest request);
        Task<RequestNewCreditCardSignFinishResponse> RequestNewCreditCardSignFinish(RequestNewCreditCardSignFinishRequest request);
        Task<RequestRenewCreditCardValidateResponse> RequestRenewCreditCardValidate(RequestRenewCreditCardValidateRequest request);
        Task<RequestRenewCreditCardSignStartResponse> RequestRenewCreditCardSignStart(RequestRenewCreditCardSignStartRequest request);
        Task<RequestRenewCreditCardSignFinishResponse> RequestRenewCreditCardSignFinish(RequestRenewCreditCardSignFinishRequest request);
        Task<RequestPinCreditCardValidateResponse> RequestPinCreditCardValidate(RequestPinCreditCardValidateRequest request);
        Task<RequestPinCreditCardSignStartResponse> RequestPinCreditCardSignStart(RequestPinCreditCardSignStartRequest request);
        Task<RequestPinCreditCardSignFinishResponse> RequestPinCreditCardSignFinish(RequestPinCreditCardSignFinishRequest request);
        /// <summary>
        /// Permanent and temporary limit changes each have Validate, SignStart and SignFinish,
        /// declared interleaved rather than grouped by limit kind.
        /// </summary>
        Task<ModifyCreditCardPermanentLimitValidateResponse> ModifyCreditCardPermanentLimitValidate(ModifyCreditCardPermanentLimitValidateRequest request);
        Task<ModifyCreditCardTemporaryLimitValidateResponse> ModifyCreditCardTemporaryLimitValidate(ModifyCreditCardTemporaryLimitValidateRequest request);
        Task<ModifyCreditCardPermanentLimitSignStartResponse> ModifyCreditCardPermanentLimitSignStart(ModifyCreditCardPermanentLimitSignStartRequest request);
        Task<ModifyCreditCardTemporaryLimitSignStartResponse> ModifyCreditCardTemporaryLimitSignStart(ModifyCreditCardTemporaryLimitSignStartRequest request);
        Task<ModifyCreditCardPermanentLimitSignFinishResponse> ModifyCreditCardPermanentLimitSignFinish(ModifyCreditCardPermanentLimitSignFinishRequest request);
        Task<ModifyCreditCardTemporaryLimitSignFinishResponse> ModifyCreditCardTemporaryLimitSignFinish(ModifyCreditCardTemporaryLimitSignFinishRequest request);
    }
}
