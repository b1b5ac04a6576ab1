/*
 * Card actions are signed in two round trips. Each signer stores its inputs in Prepare, then
 * SignStart sends them with the installation file and a challenge to the card service and keeps
 * the start response. FinishSigning sends that response back with the PIN and the chosen method,
 * then shows a confirmation. StartSigning and FinishSigning pass these steps to the BaseSigner
 * helpers, so Prepare must run before StartSigning and a start must have been made before
 * FinishSigning. The challenge is calculated with the security API over the same values that go to
 * the server, with two exceptions: card limits send the challenge their package carries, and
 * international use has no server start at all.
 */
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Card;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Services;
using NorroTor;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Responses;

namespace MobileApp.Shared.Signers;

// The signers of the card actions: each keeps what Prepare was given and the last sign
// start, and closes with a confirmation. The challenge the client calculates covers what the user
// saw and agreed to.

/// <summary>
/// A new limit package for a debit card; the package carries its own challenge.
/// </summary>
public class CardLimitSigner(ICardService cardService) : BaseSigner, ICardLimitSigner
{
    /// <summary>
    /// Set by Prepare. SignStart reads the card's Pan and PanSequenceNumber and the limit's Id and
    /// Challenge, so calling it before Prepare fails with a NullReferenceException.
    /// </summary>
    private CardInfoModel _card;
    private CardLimit _limit;
    /// <summary>
    /// Filled only by the response callback given to PerformSignStart. FinishSigning passes it back
    /// unchanged, which ties the finish to the last start response received.
    /// </summary>
    private ModifyDebitCardLimitsSignStartResponse _signStartResponse;

    public void Prepare(CardInfoModel card, CardLimit limit)
    {
        _card = card;
        _limit = limit;
    }

    /// <summary>
    /// The authentication mode is passed as a lambda rather than a value because _signStartResponse
    /// is only filled once SignStart has run. Reading it eagerly here would dereference null on the
    /// first signing.
    /// </summary>
    public override Task StartSigning() =>
        StartSigning(SignStart, AppResources.card_detail_action_limits_modify, AuthenticationPageType.ModifyCardLimit, () => _signStartResponse.AuthenticationModusPki);

    /// <summary>
    /// SignStart is passed again as the third argument; it is the same start step StartSigning
    /// used. The confirmation ignores the finish response.
    /// </summary>
    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(() => cardService.ModifyDebitCardLimitsSignFinish(_signStartResponse, pin, authenticationMethod),
            _ => ShowConfirmation(AppResources.card_detail_action_limits_changed), SignStart);

    /// <summary>
    /// Unlike the other signers, this one calculates no challenge. It sends the challenge carried
    /// by the chosen limit package as is, next to the package Id.
    /// </summary>
    private Task<IControllerResult> SignStart() =>
        PerformSignStart(file => cardService.ModifyDebitCardLimitSignStart(_card.Pan, _card.PanSequenceNumber, _limit.Limit.Id, _limit.Limit.Challenge, file.InstallationFileName, file.InstallationFileByteArray),
            response => _signStartResponse = response);
}

/// <summary>
/// A new debit card on an account.
/// </summary>
public class NewCardSigner(ICardService cardService, ISecurityApi securityApi) : BaseSigner, INewCardSigner
{
    /// <summary>
    /// Both fields are set by Prepare. The account number is sent and hashed into the challenge;
    /// the path is only handed to the confirmation.
    /// </summary>
    private string _bankAccountNumber;
    private string _postConfirmationPath;
    private RequestNewDebetCardSignStartResponse _signStartResponse;

    public void Prepare(string bankAccountNumber, string postConfirmationPath)
    {
        _bankAccountNumber = bankAccountNumber;
        _postConfirmationPath = postConfirmationPath;
    }

    public override Task StartSigning() =>
        StartSigning(SignStart, AppResources.cards_new_card, AuthenticationPageType.NewCard, () => _signStartResponse.AuthenticationModusPki);

    /// <summary>
    /// The confirmation gets a second text and the post-confirmation path stored by Prepare.
    /// </summary>
    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(() => cardService.RequestNewDebetCardSignFinish(_signStartResponse, pin, authenticationMethod),
            _ => ShowConfirmation(AppResources.card_requested, AppResources.card_new_card_sent_to, _postConfirmationPath), SignStart);

    /// <summary>
    /// The challenge covers only the account number, which is the one value this request sends
    /// besides the installation file.
    /// </summary>
    private Task<IControllerResult> SignStart() =>
        PerformSignStart(file => cardService.RequestNewDebetCardSignStart(_bankAccountNumber, BaseService.CalculateChallenge(securityApi, _bankAccountNumber), file.InstallationFileName, file.InstallationFileByteArray),
            response => _signStartResponse = response);
}

/// <summary>
/// A new PIN for a debit card.
/// </summary>
public class NewCardPinSigner(ICardService cardService, ISecurityApi securityApi) : BaseSigner, INewCardPinSigner
{
    /// <summary>
    /// Set by Prepare. SignStart reads CardNumber, so a null card fails there.
    /// </summary>
    private DebitCardInfoModel _card;
    private RequestPinDebetCardSignStartResponse _signStartResponse;

    public void Prepare(DebitCardInfoModel card)
    {
        _card = card;
    }

    public override Task StartSigning() =>
        StartSigning(SignStart, AppResources.card_request_new_pin, AuthenticationPageType.NewCardPin, () => _signStartResponse.AuthenticationModusPki);

    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(() => cardService.RequestPinDebetCardSignFinish(_signStartResponse, pin, authenticationMethod),
            _ => ShowConfirmation(AppResources.pin_requested, AppResources.card_new_pin_sent), SignStart);

    /// <summary>
    /// The card number is sent and is also the sole input of the challenge.
    /// </summary>
    private Task<IControllerResult> SignStart() =>
        PerformSignStart(file => cardService.RequestPinDebetCardSignStart(_card.CardNumber, BaseService.CalculateChallenge(securityApi, _card.CardNumber), file.InstallationFileName, file.InstallationFileByteArray),
            response => _signStartResponse = response);
}

/// <summary>
/// A replacement of a broken, lost or stolen debit card.
/// </summary>
public class CardReplacementSigner(ICardService cardService, ISecurityApi securityApi) : BaseSigner, ICardReplacementSigner
{
    /// <summary>
    /// The reason and risk flag from Prepare are sent in the request and also go into the
    /// challenge.
    /// </summary>
    private DebitCardInfoModel _card;
    private CardRenewalReason _reason;
    private bool _withRisk;
    private RequestRenewDebetCardSignStartResponse _signStartResponse;

    public void Prepare(DebitCardInfoModel card, CardRenewalReason cardRenewalReason, bool cardRenewalWithRisk)
    {
        _card = card;
        _reason = cardRenewalReason;
        _withRisk = cardRenewalWithRisk;
    }

    public override Task StartSigning() =>
        StartSigning(SignStart, AppResources.card_replace_card, AuthenticationPageType.CardReplacement, () => _signStartResponse.AuthenticationModusPki);

    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(() => cardService.RequestRenewDebetCardSignFinish(_signStartResponse, pin, authenticationMethod),
            _ => ShowConfirmation(AppResources.card_requested, AppResources.card_new_card_sent_to), SignStart);

    /// <summary>
    /// The challenge takes the same values in the same order as the request sends them: card
    /// number, then reason, then risk flag.
    /// </summary>
    private Task<IControllerResult> SignStart() =>
        PerformSignStart(file => cardService.RequestRenewDebetCardSignStart(_card.CardNumber, _reason, _withRisk, BaseService.CalculateChallenge(securityApi, _card.CardNumber, _reason, _withRisk), file.InstallationFileName, file.InstallationFileByteArray),
            response => _signStartResponse = response);
}

/// <summary>
/// A new credit card on an account, with its limit.
/// </summary>
public class NewCreditCardSigner(ICardService cardService, ISecurityApi securityApi) : BaseSigner, INewCreditCardSigner
{
    /// <summary>
    /// Only this account's IBAN is read, and only in SignStart.
    /// </summary>
    private BankAccountModel _bankAccount;
    private string _postConfirmationPath;
    /// <summary>
    /// The requested limit. It goes into the challenge after the IBAN and is also sent as a
    /// separate argument.
    /// </summary>
    private decimal _limit;
    private RequestNewCreditCardSignStartResponse _signStartResponse;

    public void Prepare(BankAccountModel bankAccount, string postConfirmationPath, decimal limit)
    {
        _bankAccount = bankAccount;
        _postConfirmationPath = postConfirmationPath;
        _limit = limit;
    }

    public override Task StartSigning() =>
        StartSigning(SignStart, AppResources.cards_new_credit_card, AuthenticationPageType.NewCreditCard, () => _signStartResponse.AuthenticationModusPki);

    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(() => cardService.RequestNewCreditCardSignFinish(_signStartResponse, pin, authenticationMethod),
            _ => ShowConfirmation(AppResources.card_requested, AppResources.card_new_card_sent_to, _postConfirmationPath), SignStart);

    /// <summary>
    /// Challenge order is IBAN, then limit. Both values are sent in the request as well.
    /// </summary>
    private Task<IControllerResult> SignStart() =>
        PerformSignStart(file => cardService.RequestNewCreditCardSignStart(_bankAccount.BankAccountNumberIban, BaseService.CalculateChallenge(securityApi, _bankAccount.BankAccountNumberIban, _limit), _limit, file.InstallationFileName, file.InstallationFileByteArray),
            response => _signStartResponse = response);
}

/// <summary>
/// A new PIN for a credit card.
/// </summary>
public class NewCreditCardPinSigner(ICardService cardService, ISecurityApi securityApi) : BaseSigner, INewCreditCardPinSigner
{
    /// <summary>
    /// SignStart uses this card's Pan, where the debit PIN signer uses CardNumber.
    /// </summary>
    private CreditCardInfoModel _card;
    private RequestPinCreditCardSignStartResponse _signStartResponse;

    public void Prepare(CreditCardInfoModel card)
    {
        _card = card;
    }

    public override Task StartSigning() =>
        StartSigning(SignStart, AppResources.card_request_new_pin, AuthenticationPageType.NewCreditCardPin, () => _signStartResponse.AuthenticationModusPki);

    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(() => cardService.RequestPinCreditCardSignFinish(_signStartResponse, pin, authenticationMethod),
            _ => ShowConfirmation(AppResources.pin_requested, AppResources.card_new_pin_sent), SignStart);

    private Task<IControllerResult> SignStart() =>
        PerformSignStart(file => cardService.RequestPinCreditCardSignStart(_card.Pan, BaseService.CalculateChallenge(securityApi, _card.Pan), file.InstallationFileName, file.InstallationFileByteArray),
            response => _signStartResponse = response);
}

/// <summary>
/// A replacement of a credit card, charged to the given account.
/// </summary>
public class CreditCardReplacementSigner(ICardService cardService, ISecurityApi securityApi) : BaseSigner, ICreditCardReplacementSigner
{
    private CreditCardInfoModel _card;
    private CardRenewalReason _reason;
    private bool _withRisk;
    /// <summary>
    /// Optional. SignStart reads it with ?., so a null account puts a null value into the challenge
    /// instead of failing.
    /// </summary>
    private BankAccountModel _bankAccount;
    private RequestRenewCreditCardSignStartResponse _signStartResponse;

    public void Prepare(CreditCardInfoModel card, CardRenewalReason cardRenewalReason, bool cardRenewalWithRisk, BankAccountModel bankAccount)
    {
        _card = card;
        _reason = cardRenewalReason;
        _withRisk = cardRenewalWithRisk;
        _bankAccount = bankAccount;
    }

    public override Task StartSigning() =>
        StartSigning(SignStart, AppResources.cards_new_credit_card_replace_card, AuthenticationPageType.CreditCardReplacement, () => _signStartResponse.AuthenticationModusPki);

    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(() => cardService.RequestRenewCreditCardSignFinish(_signStartResponse, pin, authenticationMethod),
            _ => ShowConfirmation(AppResources.card_requested, AppResources.card_new_card_sent_to), SignStart);

    /// <summary>
    /// The IBAN takes part only in the challenge. The Pan, reason and risk flag are both sent and
    /// hashed.
    /// </summary>
    private Task<IControllerResult> SignStart() =>
        PerformSignStart(file => cardService.RequestRenewCreditCardSignStart(_card.Pan, _reason, _withRisk, BaseService.CalculateChallenge(securityApi, _card.Pan, _reason, _withRisk, _bankAccount?.BankAccountNumberIban), file.InstallationFileName, file.InstallationFileByteArray),
            response => _signStartResponse = response);
}

/// <summary>
/// Use of a card outside Europe for a period. The server takes the change without a signature, so
/// the PIN typed on the authentication page is checked here, by opening the private key with it.
/// </summary>
public class CreditCardInternationalUseSigner(ICardService cardService, MobileApp.Shared.Processors.IInstallationProcessor installationProcessor, ISecurityApi securityApi) : BaseSigner, ICreditCardInternationalUseSigner
{
    /// <summary>
    /// Kept from Prepare for the finish step, because nothing is sent to the server before then.
    /// </summary>
    private string _pan;
    private DateTime _startDate;
    private DateTime _endDate;

    public void Prepare(string pan, DateTime startDate, DateTime endDate)
    {
        _pan = pan;
        _startDate = startDate;
        _endDate = endDate;
    }

    /// <summary>
    /// There is no server start: the step returns an empty result at once. The mode is fixed to
    /// PreferPin instead of being read from a start response.
    /// </summary>
    public override Task StartSigning() =>
        StartSigning(() => Task.FromResult<IControllerResult>(new ControllerResult<object>()), AppResources.cards_credit_international_use_sign,
            AuthenticationPageType.CreditCardInternationalUse, () => AuthenticationModus.PreferPin);

    /// <summary>
    /// The order matters. The PIN is checked first, so a wrong PIN throws before any card is
    /// fetched or changed.
    /// </summary>
    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(async () =>
        {
            VerifyPin(pin);
            // The result of GetCard is cast with as, so a card of another type ends up null, just
            // like a missing card.
            var card = await cardService.GetCard(_pan) as DebitCardInfoModel;
            // A null card gives a result with HasError set and the service is never called.
            // Otherwise the region is set to Global between the two Prepare dates.
            return card == null
                ? new ControllerResult<ModifyActivationMaestroRegionResponse> { HasError = true }
                : await cardService.ModifyActivationMaestroRegion(card, ActivationMaestroRegion.Global, _startDate, _endDate);
        }, _ => ShowConfirmation(AppResources.cards_credit_international_use_changed), StartAgain);

    /// <summary>
    /// The PIN is checked by asking the installation processor for a signature over the Pan with
    /// the user's encrypted private key. The signature itself is discarded; only whether the call
    /// throws matters.
    /// </summary>
    private void VerifyPin(string pin)
    {
        // The user may be null. In that case the key is passed as null and the old-key flag
        // defaults to false.
        var user = BaseService.GetCurrentUser();
        try
        {
            installationProcessor.GetSignature(securityApi, null, pin, _pan, user?.EncryptedPrivateKey, user?.IsOudePubliekeSleutel ?? false);
        }
        catch (Exception)
        {
            // Any exception from GetSignature, whatever its cause, becomes an authentication
            // failure carrying the wrong-PIN message, and the original exception is not kept.
            throw new Models.Error.AuthenticationFailedException(AppResources.authentication_wrong_pin);
        }
    }

    /// <summary>
    /// The restart step mirrors the start step: it returns an empty result and makes no server
    /// call.
    /// </summary>
    private static Task<IControllerResult> StartAgain() => Task.FromResult<IControllerResult>(new ControllerResult<object>());
}
