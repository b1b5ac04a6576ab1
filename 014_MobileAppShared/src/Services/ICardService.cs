/*
 * Declares the card operations the app calls: reading cards, limits, balances, transactions and
 * statements, and requesting or changing debit and credit cards. Each change is split into a
 * SignStart method and a SignFinish method. SignStart takes the card or account identifier, a
 * challenge, and an installation file's name and bytes. SignFinish takes the SignStart response
 * together with a PIN and an authentication method, so it can only be called with a result from
 * its matching start. Most results come wrapped in ControllerResult, while a few reads return
 * plain values.
 */
using MobileApp.Shared.Models.Accounts.Details.Timeline;
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Responses;
using ZalriFen.Frontend.Shared.Modules.Favorites.Responses;

namespace MobileApp.Shared.Services;

public interface ICardService
{
    void ClearCache();

    /// <summary>
    /// The Obsolete attribute makes the compiler warn at every call site and point to
    /// UserAccountController.GetProductsOverview, but the method can still be called.
    /// </summary>
    [Obsolete("use UserAccountController.GetProductsOverview")]
    Task<int> CountCards(string iban = null);

    /// <summary>
    /// Here iban is declared nullable and defaults to null, so callers may omit it. CountCards has
    /// the same default on a non-nullable string.
    /// </summary>
    Task<IEnumerable<CardInfoModel>> GetCards(string? iban = null);

    /// <summary>
    /// Single-card lookup is keyed by PAN, while SetFavoriteCard further down takes a hashed id, so
    /// callers need the identifier each method expects.
    /// </summary>
    Task<CardInfoModel> GetCard(string pan);
    
    Task<CardInfoModel> GetFavoritePaymentCard();

    Task<bool> CanRequestDebitCard();

    Task<bool> CanRequestCreditCard();

    /// <summary>
    /// Limits are keyed by a PAN plus its sequence number, so both values should come from the same
    /// card record.
    /// </summary>
    Task<IEnumerable<DebitCardAvailableLimitInfoModel>> GetCardLimits(string pan, int panSequence);

    /// <summary>
    /// The start and end dates both default to null, so a region change can be requested without a
    /// period.
    /// </summary>
    Task<ControllerResult<ModifyActivationMaestroRegionResponse>> ModifyActivationMaestroRegion(
        DebitCardInfoModel debitCard, ActivationMaestroRegion region, DateTime? start = null, DateTime? end = null);

    /// <summary>
    /// The start half of a debit-card limit change; note the singular "Limit" here against "Limits"
    /// in the finish method. Its response is the first argument of ModifyDebitCardLimitsSignFinish.
    /// </summary>
    Task<ControllerResult<ModifyDebitCardLimitsSignStartResponse>> ModifyDebitCardLimitSignStart(string pan,
        int panSequenceNumber, DebitCardLimit limitsId, string challenge, string installationFileName,
        byte[] installationFileBytes);

    /// <summary>
    /// The authentication method type is written fully qualified in every SignFinish signature in
    /// this interface.
    /// </summary>
    Task<ControllerResult<ModifyDebitCardLimitsSignFinishResponse>> ModifyDebitCardLimitsSignFinish(
        ModifyDebitCardLimitsSignStartResponse signStartResponse, string pin,
        ZalriFen.Frontend.Shared.Modules.Authentication.Enums.AuthenticationMethod authenticationMethod);

    /// <summary>
    /// Returns the response type directly, without a ControllerResult wrapper, unlike the statement
    /// calls below.
    /// </summary>
    Task<GetCreditCardBalanceAndTransactionResponse> GetCreditCardBalance(CreditCardInfoModel creditCardInfoModel);

    (bool HasMore, IList<Transaction> Transactions) GetCreditCardTransactions(CreditCardInfoModel creditCard, int page);

    Task<ControllerResult<GetCreditCardStatementsResponse>> GetCreditCardStatements(CreditCardInfoModel creditCard);

    /// <summary>
    /// Needs both the card and one statement, which can be taken from the GetCreditCardStatements
    /// result.
    /// </summary>
    Task<ControllerResult<GetCreditCardStatementPdfResponse>> GetCreditCardStatementPdf(CreditCardInfoModel creditCard,
        CreditCardStatementInfoModel statement);

    /// <summary>
    /// Takes only an IBAN and no challenge, PIN or installation file, unlike the signed
    /// RequestNewDebetCardSignStart below.
    /// </summary>
    Task<ControllerResult<RequestNewDebitCardResponse>> RequestNewCard(string iban);

    Task<ControllerResult<RequestNewDebetCardSignStartResponse>> RequestNewDebetCardSignStart(string bankAccountNumber,
        string challenge, string installationFileName, byte[] installationFileBytes);

    Task<ControllerResult<RequestNewDebetCardSignFinishResponse>> RequestNewDebetCardSignFinish(
        RequestNewDebetCardSignStartResponse signStartResponse, string pin,
        ZalriFen.Frontend.Shared.Modules.Authentication.Enums.AuthenticationMethod authenticationMethod);

    /// <summary>
    /// A renewal also carries a CardRenewalReason and a withRisk flag. The credit-card renewal
    /// below has the same shape.
    /// </summary>
    Task<ControllerResult<RequestRenewDebetCardSignStartResponse>> RequestRenewDebetCardSignStart(
        string cardNumber, CardRenewalReason reason, bool withRisk, string challenge, string installationFileName, byte[] installationFileBytes);

    Task<ControllerResult<RequestRenewDebetCardSignFinishResponse>> RequestRenewDebetCardSignFinish(
        RequestRenewDebetCardSignStartResponse signStartResponse, string pin,
        ZalriFen.Frontend.Shared.Modules.Authentication.Enums.AuthenticationMethod authenticationMethod);

    Task<ControllerResult<RequestPinDebetCardSignStartResponse>> RequestPinDebetCardSignStart(string cardNumber,
        string challenge, string installationFileName, byte[] installationFileBytes);

    Task<ControllerResult<RequestPinDebetCardSignFinishResponse>> RequestPinDebetCardSignFinish(
        RequestPinDebetCardSignStartResponse signStartResponse, string pin,
        ZalriFen.Frontend.Shared.Modules.Authentication.Enums.AuthenticationMethod authenticationMethod);

    Task<ControllerResult<RequestPinCreditCardSignStartResponse>> RequestPinCreditCardSignStart(
        string cardNumber, string challenge, string installationFileName, byte[] installationFileBytes);

    Task<ControllerResult<RequestPinCreditCardSignFinishResponse>> RequestPinCreditCardSignFinish(
        RequestPinCreditCardSignStartResponse signStartResponse, string pin,
        ZalriFen.Frontend.Shared.Modules.Authentication.Enums.AuthenticationMethod authenticationMethod);

    /// <summary>
    /// A new credit card request also carries a decimal permanent usage limit alongside the
    /// challenge.
    /// </summary>
    Task<ControllerResult<RequestNewCreditCardSignStartResponse>> RequestNewCreditCardSignStart(
        string bankAccountNumber, string challenge, decimal permanentUsageLimit, string installationFileName, byte[] installationFileBytes);

    Task<ControllerResult<RequestNewCreditCardSignFinishResponse>> RequestNewCreditCardSignFinish(
        RequestNewCreditCardSignStartResponse signStartResponse, string pin,
        ZalriFen.Frontend.Shared.Modules.Authentication.Enums.AuthenticationMethod authenticationMethod);
    
    Task<ControllerResult<RequestRenewCreditCardSignStartResponse>> RequestRenewCreditCardSignStart(
        string cardNumber, CardRenewalReason reason, bool withRisk, string challenge, string installationFileName, byte[] installationFileBytes);

    Task<ControllerResult<RequestRenewCreditCardSignFinishResponse>> RequestRenewCreditCardSignFinish(
        RequestRenewCreditCardSignStartResponse signStartResponse, string pin,
        ZalriFen.Frontend.Shared.Modules.Authentication.Enums.AuthenticationMethod authenticationMethod);

    /// <summary>
    /// Returns the configuration response directly, without ControllerResult.
    /// </summary>
    Task<GetConfigNewCardResponse> GetConfigNewCard();

    /// <summary>
    /// Each credit-card flow has a Validate method. The new-card variant is keyed by bank account
    /// number, the others by card number.
    /// </summary>
    Task<ControllerResult<RequestNewCreditCardValidateResponse>> ValidateNewCreditCard(string bankAccountNumber);

    Task<ControllerResult<RequestRenewCreditCardValidateResponse>> ValidateRenewCreditCard(string cardNumber);

    Task<ControllerResult<RequestPinCreditCardValidateResponse>> ValidateNewCreditCardPin(string cardNumber);
    
    Task<ControllerResult<ModifyCreditCardPermanentLimitValidateResponse>> ValidateCreditCardPermanentLimitModification(string cardNumber);
    
    Task<ControllerResult<ModifyCreditCardTemporaryLimitValidateResponse>> ValidateCreditCardTemporaryLimitModification(string cardNumber);

    /// <summary>
    /// Takes a list of hashed ids, so several validation statuses are fetched in one call.
    /// </summary>
    Task<ControllerResult<RequestCreditCardGetStatusValidationResponse>> GetCreditCardValidationStatus(
        List<string> hashedIds);

    /// <summary>
    /// The conditions returned here supply the ConditionModel that DownloadNewCardCondition needs.
    /// </summary>
    Task<ControllerResult<RequestNewCreditCardGetConditionsResponse>> GetNewCardConditions(string bankAccountNumber);

    Task<ControllerResult<RequestNewCreditCardGetConditionPdfResponse>> DownloadNewCardCondition(
        ConditionModel condition);

    Task<ControllerResult<ModifyCreditCardPermanentLimitSignStartResponse>> ModifyCreditCardPermanentLimitSignStart(
        string cardNumber, decimal limit, string challenge, string installationFileName, byte[] installationFileBytes);

    Task<ControllerResult<ModifyCreditCardPermanentLimitSignFinishResponse>> ModifyCreditCardPermanentLimitSignFinish(
        ModifyCreditCardPermanentLimitSignStartResponse signStartResponse, string pin,
        ZalriFen.Frontend.Shared.Modules.Authentication.Enums.AuthenticationMethod authenticationMethod);

    /// <summary>
    /// Unlike the permanent limit change, a temporary limit needs a start and end date along with
    /// the amount.
    /// </summary>
    Task<ControllerResult<ModifyCreditCardTemporaryLimitSignStartResponse>> ModifyCreditCardTemporaryLimitSignStart(
        string cardNumber, decimal limit, DateTime start, DateTime end, string challenge, string installationFileName,
        byte[] installationFileBytes);

    Task<ControllerResult<ModifyCreditCardTemporaryLimitSignFinishResponse>> ModifyCreditCardTemporaryLimitSignFinish(
        ModifyCreditCardTemporaryLimitSignStartResponse signStartResponse, string pin,
        ZalriFen.Frontend.Shared.Modules.Authentication.Enums.AuthenticationMethod authenticationMethod);

    /// <summary>
    /// Keyed by hashedId rather than PAN.
    /// </summary>
    Task<ControllerResult<SetFavoritePaymentCardResponse>> SetFavoriteCard(string hashedId);
}
