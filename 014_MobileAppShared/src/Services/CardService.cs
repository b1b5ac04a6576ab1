/*
 * Serves the card screens through the cards and favorites controllers and keeps two pieces of
 * state. The first is the last successful GetAllCards response, which every card lookup reads. The
 * second is the credit card expenses per PAN, which the timeline pages through without new calls.
 * A change the server accepts that can alter the card list passes through Changed, dropping the
 * kept cards; ClearCache drops both. Signed operations take two calls: a sign start sending the
 * challenge and installation file info, then a sign finish signing with the PIN and that start
 * response.
 */
using MobileApp.Shared.Models.Accounts.Details.Timeline;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Communication.Request;
using ZalriFen.Frontend.Shared.Communication.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Requests;
using ZalriFen.Frontend.Shared.Modules.Cards.Responses;
using ZalriFen.Frontend.Shared.Modules.Favorites.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Favorites.Requests;
using ZalriFen.Frontend.Shared.Modules.Favorites.Responses;

namespace MobileApp.Shared.Services;

/// <summary>
/// The user's debit and credit cards (kept until ClearCache): limits, new cards and PINs,
/// replacements, use abroad, and the credit card's balance, expenses and statements.
/// </summary>
public class CardService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    ICardsController cardsController, IFavoritesController favoritesController) : BaseService(platform, logHandler, installationProcessor, securityApi), ICardService
{
    /// <summary>
    /// Credit card expenses per page of the timeline.
    /// </summary>
    public const int TransactionsPageSize = 20;

    /// <summary>
    /// The last successful GetAllCards response, or null when none is kept. Null makes the next
    /// GetAllCards call the server again.
    /// </summary>
    private GetAllCardsResponse _cards;
    /// <summary>
    /// Expenses keyed by card PAN, filled by GetCreditCardBalance and read by
    /// GetCreditCardTransactions.
    /// </summary>
    private readonly Dictionary<string, List<EwlCreditCardExpensesInfoModel>> _creditCardExpenses = new();

    public void ClearCache()
    {
        // After this, the next card read fetches the list again. Expense pages come back empty
        // until GetCreditCardBalance succeeds again for that card.
        _cards = null;
        _creditCardExpenses.Clear();
    }

    [Obsolete("use UserAccountController.GetProductsOverview")]
    public async Task<int> CountCards(string iban = null)
    {
        // Counts by way of GetCards, so it fetches the card list if none is kept.
        return (await GetCards(iban)).Count();
    }

    public async Task<IEnumerable<CardInfoModel>> GetCards(string? iban = null)
    {
        var cards = await GetAllCards();
        // When the list could not be loaded, the user counts as having no cards.
        var all = cards?.Cards ?? [];

        // Without an iban, all cards are returned. With one, only cards whose linked account IBAN
        // equals it exactly are returned, with no unformatting, so a card without a BankAccount
        // never matches.
        return iban == null ? all.ToList() : all.Where(card => card.BankAccount?.BankAccountNumberIban == iban).ToList();
    }

    public async Task<CardInfoModel> GetCard(string pan)
    {
        // Searches all cards, whatever account they belong to. The result is null when no PAN
        // matches or the list could not be loaded.
        return (await GetCards()).FirstOrDefault(card => card.Pan == pan);
    }

    public async Task<CardInfoModel> GetFavoritePaymentCard()
    {
        // The favorite card is read from the kept list; it is null when the list could not be
        // loaded.
        return (await GetAllCards())?.FavoritePaymentCard;
    }

    public async Task<bool> CanRequestDebitCard()
    {
        // A failed load of the card list means false, so the request is refused until a load
        // succeeds. CanRequestCreditCard works the same way.
        return (await GetAllCards())?.CanRequestDebitCard ?? false;
    }

    public async Task<bool> CanRequestCreditCard()
    {
        return (await GetAllCards())?.CanRequestCreditCard ?? false;
    }

    public async Task<IEnumerable<DebitCardAvailableLimitInfoModel>> GetCardLimits(string pan, int panSequence)
    {
        var response = await cardsController.GetDebitCardAvailableLimits(new GetDebitCardAvailableLimitsRequest { Pan = pan, PanSequenceNumber = panSequence });
        // A failed call and a success without options both give an empty list.
        return response?.ResultCode == GeneralResultCode.Success ? response.OptionsLimits ?? [] : [];
    }

    /// <summary>
    /// Sets where the debit card may be used; a period abroad without dates runs from today for the
    /// longest period the card allows.
    /// </summary>
    public async Task<ControllerResult<ModifyActivationMaestroRegionResponse>> ModifyActivationMaestroRegion(DebitCardInfoModel debitCard, ActivationMaestroRegion region, DateTime? start = null, DateTime? end = null)
    {
        // Unset dates fall back: the start becomes today and the end becomes today plus
        // ActivationMaestroGlobalPeriodMax days. For example, a maximum of 30 gives today to 30
        // days later. Each default is computed on its own, so passing only start still ends the
        // period relative to today.
        var response = await cardsController.ModifyActivationMaestroRegion(new ModifyActivationMaestroRegionRequest
        {
            Pan = debitCard.Pan,
            PanSequenceNumber = debitCard.PanSequenceNumber,
            ActivationMaestroRegion = region,
            ActivationMaestroGlobalStart = start ?? DateTime.Today,
            ActivationMaestroGlobalEnd = end ?? DateTime.Today.AddDays(debitCard.ActivationMaestroGlobalPeriodMax)
        });

        var result = CreateControllerResult(response, response?.Message, response?.ResultCode);
        // This has the same effect as Changed: an accepted change drops the kept cards, so the
        // next read fetches the changed card.
        if (!result.HasError)
        {
            _cards = null;
        }

        return result;
    }

    public async Task<ControllerResult<ModifyDebitCardLimitsSignStartResponse>> ModifyDebitCardLimitSignStart(string pan, int panSequenceNumber, DebitCardLimit limitsId, string challenge, string installationFileName, byte[] installationFileBytes)
    {
        // The debit card sign starts build their request inline instead of using SignStart. They
        // fill the same challenge, biometric and installation file fields, plus the chosen limits
        // id here.
        var response = await cardsController.ModifyDebitCardLimitsSignStart(new ModifyDebitCardLimitsSignStartRequest
        {
            Pan = pan,
            PanSequenceNumber = panSequenceNumber,
            LimitsId = limitsId,
            ClientCalculatedChallenge = challenge,
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable(),
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileBytes)
        });

        // The server's installation file result is handed on before the result is built, whatever
        // the result code. A null response passes null.
        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<ModifyDebitCardLimitsSignFinishResponse>> ModifyDebitCardLimitsSignFinish(ModifyDebitCardLimitsSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod)
    {
        var response = await cardsController.ModifyDebitCardLimitsSignFinish(new ModifyDebitCardLimitsSignFinishRequest
        {
            Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        // Accepted new limits alter the card, so the kept card list is dropped.
        return Changed(CreateControllerResult(response, response?.Message, response?.ResultCode));
    }

    /// <summary>
    /// The credit card's balance and its expenses; the expenses are kept for the timeline's pages
    /// (GetCreditCardTransactions).
    /// </summary>
    public async Task<GetCreditCardBalanceAndTransactionResponse> GetCreditCardBalance(CreditCardInfoModel creditCardInfoModel)
    {
        // Both the card's own account number and the full card info go in the request.
        var response = await cardsController.GetCreditCardBalanceAndTransaction(new GetCreditCardBalanceAndTransactionRequest
        {
            CardBankAccountNumber = creditCardInfoModel.CardBankAccountNumber,
            CreditCardInfo = creditCardInfoModel
        });

        if (response?.ResultCode == GeneralResultCode.Success)
        {
            // Only a success replaces the kept expenses for this PAN; a failure leaves those from
            // an earlier success in place. A missing inquiry or list is kept as an empty list, so
            // the card counts as fetched with no expenses.
            _creditCardExpenses[creditCardInfoModel.Pan] = response.TransactionsInquiry?.TransactionsAndAuthorizations ?? [];
        }

        return response;
    }

    /// <summary>
    /// One page (from 0) of the expenses fetched with the last GetCreditCardBalance of the card, and
    /// whether more pages follow.
    /// </summary>
    public (bool HasMore, IList<Transaction> Transactions) GetCreditCardTransactions(CreditCardInfoModel creditCard, int page)
    {
        // With no kept list (no successful GetCreditCardBalance for this PAN since the last
        // ClearCache), there is nothing to page.
        if (!_creditCardExpenses.TryGetValue(creditCard.Pan, out var expenses))
        {
            return (false, []);
        }

        // Page p covers items p*20 to p*20+19. For example, with 45 expenses, page 2 skips 40 and
        // takes the last 5. Each expense becomes a Transaction tied to the card's account number.
        var transactions = expenses.Skip(page * TransactionsPageSize).Take(TransactionsPageSize)
            .Select(expense => Transaction.From(expense, creditCard.CardBankAccountNumber)).ToList();

        // More pages follow while the end of this page is below the count. With 45 expenses, page
        // 1 gives 40 < 45, so true, and page 2 gives 60 < 45, so false. With exactly 40 expenses,
        // page 1 gives 40 < 40, so false.
        return ((page + 1) * TransactionsPageSize < expenses.Count, transactions);
    }

    public async Task<ControllerResult<GetCreditCardStatementsResponse>> GetCreditCardStatements(CreditCardInfoModel creditCard)
    {
        var response = await cardsController.GetCreditCardStatements(new GetCreditCardStatementsRequest { CreditCardInfo = creditCard });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<GetCreditCardStatementPdfResponse>> GetCreditCardStatementPdf(CreditCardInfoModel creditCard, CreditCardStatementInfoModel statement)
    {
        // The statement's HashedId and Date both go with the card info.
        var response = await cardsController.GetCreditCardStatementPdf(new GetCreditCardStatementPdfRequest { HashedId = statement.HashedId, CreditCardInfo = creditCard, StatementDate = statement.Date });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<RequestNewDebitCardResponse>> RequestNewCard(string iban)
    {
        var response = await cardsController.RequestNewDebitCard(new RequestNewDebitCardRequest { BankAccountNumber = iban });
        // An accepted request passes through Changed, so the card list is fetched again on the
        // next read.
        return Changed(CreateControllerResult(response, response?.Message, response?.ResultCode));
    }

    public async Task<ControllerResult<RequestNewDebetCardSignStartResponse>> RequestNewDebetCardSignStart(string bankAccountNumber, string challenge, string installationFileName, byte[] installationFileBytes)
    {
        // The request carries the account number with the challenge, the biometric flag and the
        // installation file info.
        var response = await cardsController.RequestNewDebetCardSignStart(new RequestNewDebetCardSignStartRequest
        {
            BankAccountNumber = bankAccountNumber,
            ClientCalculatedChallenge = challenge,
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable(),
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileBytes)
        });

        // As in every sign start, the server's installation file result is handed on under the
        // caller's file name, even on failure.
        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<RequestNewDebetCardSignFinishResponse>> RequestNewDebetCardSignFinish(RequestNewDebetCardSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod)
    {
        // signStartResponse must come from RequestNewDebetCardSignStart, because its challenge and
        // installation file result feed the signature.
        var response = await cardsController.RequestNewDebetCardSignFinish(new RequestNewDebetCardSignFinishRequest
        {
            Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        // A new card changes the card list, so the kept list is dropped on success.
        return Changed(CreateControllerResult(response, response?.Message, response?.ResultCode));
    }

    public async Task<ControllerResult<RequestRenewDebetCardSignStartResponse>> RequestRenewDebetCardSignStart(string cardNumber, CardRenewalReason reason, bool withRisk, string challenge, string installationFileName, byte[] installationFileBytes)
    {
        // withRisk is sent as CardRenewalWithRisk, next to the renewal reason.
        var response = await cardsController.RequestRenewDebetCardSignStart(new RequestRenewDebetCardSignStartRequest
        {
            CardNumber = cardNumber,
            CardRenewalReason = reason,
            CardRenewalWithRisk = withRisk,
            ClientCalculatedChallenge = challenge,
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable(),
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileBytes)
        });

        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<RequestRenewDebetCardSignFinishResponse>> RequestRenewDebetCardSignFinish(RequestRenewDebetCardSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod)
    {
        var response = await cardsController.RequestRenewDebetCardSignFinish(new RequestRenewDebetCardSignFinishRequest
        {
            Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        // A renewal passes through Changed, dropping the kept cards on success.
        return Changed(CreateControllerResult(response, response?.Message, response?.ResultCode));
    }

    public async Task<ControllerResult<RequestPinDebetCardSignStartResponse>> RequestPinDebetCardSignStart(string cardNumber, string challenge, string installationFileName, byte[] installationFileBytes)
    {
        // The PIN request names the card by number, not by PAN and sequence.
        var response = await cardsController.RequestPinDebetCardSignStart(new RequestPinDebetCardSignStartRequest
        {
            CardNumber = cardNumber,
            ClientCalculatedChallenge = challenge,
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable(),
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileBytes)
        });

        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<RequestPinDebetCardSignFinishResponse>> RequestPinDebetCardSignFinish(RequestPinDebetCardSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod)
    {
        var response = await cardsController.RequestPinDebetCardSignFinish(new RequestPinDebetCardSignFinishRequest
        {
            Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        // Unlike the other sign finishes, this result does not pass through Changed, so the kept
        // card list stays as it was.
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public Task<ControllerResult<RequestPinCreditCardSignStartResponse>> RequestPinCreditCardSignStart(string cardNumber, string challenge, string installationFileName, byte[] installationFileBytes)
    {
        // The request carries only the card number. SignStart adds the challenge, biometric flag
        // and installation file info, then calls the given controller method.
        return SignStart(new RequestPinCreditCardSignStartRequest { CardNumber = cardNumber }, challenge, installationFileName, installationFileBytes, cardsController.RequestPinCreditCardSignStart);
    }

    public Task<ControllerResult<RequestPinCreditCardSignFinishResponse>> RequestPinCreditCardSignFinish(RequestPinCreditCardSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod)
    {
        // The finish request starts empty. SignFinish fills the signature and authentication
        // method and drops the kept cards on success.
        return SignFinish(new RequestPinCreditCardSignFinishRequest(), signStartResponse, pin, authenticationMethod, cardsController.RequestPinCreditCardSignFinish);
    }

    public Task<ControllerResult<RequestNewCreditCardSignStartResponse>> RequestNewCreditCardSignStart(string bankAccountNumber, string challenge, decimal permanentUsageLimit, string installationFileName, byte[] installationFileBytes)
    {
        // permanentUsageLimit is sent as the new card's PermanentUsageLimit.
        return SignStart(new RequestNewCreditCardSignStartRequest { BankAccountNumber = bankAccountNumber, PermanentUsageLimit = permanentUsageLimit }, challenge, installationFileName, installationFileBytes, cardsController.RequestNewCreditCardSignStart);
    }

    public Task<ControllerResult<RequestNewCreditCardSignFinishResponse>> RequestNewCreditCardSignFinish(RequestNewCreditCardSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod)
    {
        return SignFinish(new RequestNewCreditCardSignFinishRequest(), signStartResponse, pin, authenticationMethod, cardsController.RequestNewCreditCardSignFinish);
    }

    public Task<ControllerResult<RequestRenewCreditCardSignStartResponse>> RequestRenewCreditCardSignStart(string cardNumber, CardRenewalReason reason, bool withRisk, string challenge, string installationFileName, byte[] installationFileBytes)
    {
        // The reason and withRisk go in the request, as they do for the debit card renewal.
        return SignStart(new RequestRenewCreditCardSignStartRequest { CardNumber = cardNumber, CardRenewalReason = reason, CardRenewalWithRisk = withRisk }, challenge, installationFileName, installationFileBytes, cardsController.RequestRenewCreditCardSignStart);
    }

    public Task<ControllerResult<RequestRenewCreditCardSignFinishResponse>> RequestRenewCreditCardSignFinish(RequestRenewCreditCardSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod)
    {
        return SignFinish(new RequestRenewCreditCardSignFinishRequest(), signStartResponse, pin, authenticationMethod, cardsController.RequestRenewCreditCardSignFinish);
    }

    public Task<GetConfigNewCardResponse> GetConfigNewCard()
    {
        // The response is returned as is, with no check of the result code.
        return cardsController.GetConfigNewCard(new GetConfigNewCardRequest());
    }

    public async Task<ControllerResult<RequestNewCreditCardValidateResponse>> ValidateNewCreditCard(string bankAccountNumber)
    {
        var response = await cardsController.RequestNewCreditCardValidate(new RequestNewCreditCardValidateRequest { BankAccountNumber = bankAccountNumber });
        // The validate calls pass only the message to CreateControllerResult, not the result code.
        return CreateControllerResult(response, response?.Message);
    }

    public async Task<ControllerResult<RequestRenewCreditCardValidateResponse>> ValidateRenewCreditCard(string cardNumber)
    {
        var response = await cardsController.RequestRenewCreditCardValidate(new RequestRenewCreditCardValidateRequest { CardNumber = cardNumber });
        return CreateControllerResult(response, response?.Message);
    }

    public async Task<ControllerResult<RequestPinCreditCardValidateResponse>> ValidateNewCreditCardPin(string cardNumber)
    {
        var response = await cardsController.RequestPinCreditCardValidate(new RequestPinCreditCardValidateRequest { CardNumber = cardNumber });
        return CreateControllerResult(response, response?.Message);
    }

    public async Task<ControllerResult<ModifyCreditCardPermanentLimitValidateResponse>> ValidateCreditCardPermanentLimitModification(string cardNumber)
    {
        var response = await cardsController.ModifyCreditCardPermanentLimitValidate(new ModifyCreditCardPermanentLimitValidateRequest { CardNumber = cardNumber });
        return CreateControllerResult(response, response?.Message);
    }

    public async Task<ControllerResult<ModifyCreditCardTemporaryLimitValidateResponse>> ValidateCreditCardTemporaryLimitModification(string cardNumber)
    {
        var response = await cardsController.ModifyCreditCardTemporaryLimitValidate(new ModifyCreditCardTemporaryLimitValidateRequest { CardNumber = cardNumber });
        return CreateControllerResult(response, response?.Message);
    }

    /// <summary>
    /// Whether the credit checks (of the hashed ids a validation gave) are done; an error while the
    /// server says to keep polling is no error.
    /// </summary>
    public async Task<ControllerResult<RequestCreditCardGetStatusValidationResponse>> GetCreditCardValidationStatus(List<string> hashedIds)
    {
        var response = await cardsController.RequestCreditCardGetStatusValidation(new RequestCreditCardGetStatusValidationRequest { HashedIds = hashedIds });
        // As with the validate calls, the result is built without a result code.
        return CreateControllerResult(response, response?.Message);
    }

    public async Task<ControllerResult<RequestNewCreditCardGetConditionsResponse>> GetNewCardConditions(string bankAccountNumber)
    {
        var response = await cardsController.RequestNewCreditCardGetConditions(new RequestNewCreditCardGetConditionsRequest { BankAccountNumber = bankAccountNumber });
        return CreateControllerResult(response, response?.Message);
    }

    public async Task<ControllerResult<RequestNewCreditCardGetConditionPdfResponse>> DownloadNewCardCondition(ConditionModel condition)
    {
        // The card type is always CreditVisa, whatever the condition.
        var response = await cardsController.RequestNewCreditCardGetConditionPdf(new RequestNewCreditCardGetConditionPdfRequest { RequestedCardType = CardType.CreditVisa, Condition = condition });
        var result = CreateControllerResult(response, response?.Message);
        if (!result.HasError)
        {
            // The caller's condition model is marked as read only after a successful download, so
            // a failed download leaves it unread.
            condition.IsReadOrDownloaded = true;
        }

        return result;
    }

    public Task<ControllerResult<ModifyCreditCardPermanentLimitSignStartResponse>> ModifyCreditCardPermanentLimitSignStart(string cardNumber, decimal limit, string challenge, string installationFileName, byte[] installationFileBytes)
    {
        // limit goes out as PermanentUsageLimit.
        return SignStart(new ModifyCreditCardPermanentLimitSignStartRequest { CardNumber = cardNumber, PermanentUsageLimit = limit }, challenge, installationFileName, installationFileBytes, cardsController.ModifyCreditCardPermanentLimitSignStart);
    }

    public Task<ControllerResult<ModifyCreditCardPermanentLimitSignFinishResponse>> ModifyCreditCardPermanentLimitSignFinish(ModifyCreditCardPermanentLimitSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod)
    {
        return SignFinish(new ModifyCreditCardPermanentLimitSignFinishRequest(), signStartResponse, pin, authenticationMethod, cardsController.ModifyCreditCardPermanentLimitSignFinish);
    }

    public Task<ControllerResult<ModifyCreditCardTemporaryLimitSignStartResponse>> ModifyCreditCardTemporaryLimitSignStart(string cardNumber, decimal limit, DateTime start, DateTime end, string challenge, string installationFileName, byte[] installationFileBytes)
    {
        // start and end bound the temporary limit, sent as TemporaryUsageLimitDateFrom and
        // TemporaryUsageLimitDateTill.
        return SignStart(new ModifyCreditCardTemporaryLimitSignStartRequest { CardNumber = cardNumber, TemporaryUsageLimit = limit, TemporaryUsageLimitDateFrom = start, TemporaryUsageLimitDateTill = end },
            challenge, installationFileName, installationFileBytes, cardsController.ModifyCreditCardTemporaryLimitSignStart);
    }

    public Task<ControllerResult<ModifyCreditCardTemporaryLimitSignFinishResponse>> ModifyCreditCardTemporaryLimitSignFinish(ModifyCreditCardTemporaryLimitSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod)
    {
        return SignFinish(new ModifyCreditCardTemporaryLimitSignFinishRequest(), signStartResponse, pin, authenticationMethod, cardsController.ModifyCreditCardTemporaryLimitSignFinish);
    }

    public async Task<ControllerResult<SetFavoritePaymentCardResponse>> SetFavoriteCard(string hashedId)
    {
        var response = await favoritesController.SetFavoritePaymentCard(new SetFavoritePaymentCardRequest { HashedId = hashedId });
        // The favorite payment card is part of the GetAllCards response, so an accepted change
        // drops the kept list.
        return Changed(CreateControllerResult(response, response?.Message, response?.ResultCode));
    }

    private async Task<GetAllCardsResponse> GetAllCards()
    {
        // Only the first read after a clear, a change or a failure goes to the server; later reads
        // reuse the kept response.
        if (_cards == null)
        {
            var response = await cardsController.GetAllCards(new GetAllCardsRequest { CardsFilter = new CardsFilterModel() });
            // A failed or null response is not kept, so the next read tries again. Meanwhile
            // callers get null and fall back to empty lists or false.
            _cards = response?.ResultCode == GeneralResultCode.Success ? response : null;
        }

        return _cards;
    }

    /// <summary>
    /// A change the server accepted makes the kept cards out of date.
    /// </summary>
    private ControllerResult<T> Changed<T>(ControllerResult<T> result)
    {
        // An error leaves the kept list as it is.
        if (!result.HasError)
        {
            _cards = null;
        }

        return result;
    }

    /// <summary>
    /// The sign start shared by the credit card requests (on SignStartRequestBase).
    /// </summary>
    private async Task<ControllerResult<TResponse>> SignStart<TRequest, TResponse>(TRequest request, string challenge, string installationFileName, byte[] installationFileBytes, Func<TRequest, Task<TResponse>> call)
        where TRequest : SignStartRequestBase where TResponse : SignStartResponseBase
    {
        // The fields shared by every SignStartRequestBase are set here, so each wrapper fills only
        // its own fields.
        request.ClientCalculatedChallenge = challenge;
        request.BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable();
        request.InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileBytes);

        var response = await call(request);
        // This is called even on failure; a null response passes null as the file result.
        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    /// <summary>
    /// The sign finish shared by the credit card requests (on SignFinishRequestBase).
    /// </summary>
    private async Task<ControllerResult<TResponse>> SignFinish<TRequest, TResponse>(TRequest request, SignStartResponseBase signStartResponse, string pin, AuthenticationMethod authenticationMethod, Func<TRequest, Task<TResponse>> call)
        where TRequest : SignFinishRequestBase where TResponse : SignFinishResponseBase
    {
        // The signature needs the start response's challenge and installation file result, so
        // signStartResponse must be the non-null response of the matching start.
        request.Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod);
        request.AuthenticationMethod = authenticationMethod;

        var response = await call(request);
        // Every credit card sign finish goes through Changed, dropping the kept cards when the
        // server accepts it.
        return Changed(CreateControllerResult(response, response?.Message, response?.ResultCode));
    }
}
