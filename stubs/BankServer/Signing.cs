// Stands in for the bank's mobile server: signing. A sign start keeps what is to be signed (and what signing it
// does) pending on the session with a fresh challenge; the finish checks the signature of that challenge with the
// public key registered at enrolment (or the card reader's answer, or itsme's confirmation) and only then does it.
using System.Reflection;
using System.Security.Cryptography;
using NorroTor;
using NorroTor.Extensions;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Communication.Request.SignParameters;
using ZalriFen.Frontend.Shared.Communication.Response;
using ZalriFen.Frontend.Shared.Communication.Response.Enums;
using ZalriFen.Frontend.Shared.Communication.Response.SignParameters;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;

namespace BankServer;

public class PendingSignature
{
    public string Challenge { get; init; }
    public Installation Installation { get; init; }
    public string What { get; init; }
    public Action<object> OnSigned { get; init; }
    public bool MaySkipSigning { get; init; }
    public string UcrPan { get; set; }
    public string ItsmeReference { get; set; }
}

public enum SignOutcome
{
    Success,
    Retry,
    Block,
    Cancelled
}

public abstract partial class BankController
{
    /// <summary>Wrong signatures an installation may give before it is blocked.</summary>
    public const int MaxPinAttempts = 3;

    /// <summary>
    /// Starts signing: the installation file sent must be the logged-in installation's; the challenge is made over
    /// the client's one and a nonce. Fills the response's challenge, PIN info and authentication mode.
    /// </summary>
    protected T StartSigning<T>(string clientChallenge, Tuple<string, byte[]> installationFile, string what, Action<object> onSigned, bool maySkipSigning = false) where T : new()
    {
        var installation = CheckInstallationFile(installationFile);
        var challenge = Convert.ToBase64String(Server.Security.For($"{clientChallenge}|{what}|{Convert.ToBase64String(RandomNumberGenerator.GetBytes(16))}").Sha512().AsByteArray());
        Session.PendingSignature = new PendingSignature { Challenge = challenge, Installation = installation, What = what, OnSigned = onSigned, MaySkipSigning = maySkipSigning };
        Console.WriteLine($"[sign] {Customer.Name}: {what} waits for a signature");

        var response = new T();
        Set(response, "Challenge", challenge);
        Set(response, "ChallengeRequestSignatureApp", challenge);
        Set(response, "PinInfo", PinInfo(installation));
        Set(response, "AuthenticationModusPki", installation.BiometricsEnabled ? AuthenticationModus.PreferBiometric : AuthenticationModus.PinOnly);
        Set(response, "IsMobileInstallationValid", true);
        return response;
    }

    /// <summary>
    /// Finishes signing with the PIN's (or biometrics') signature: sets the response's result code (its own enum's
    /// Success, retry or block member) and PIN info, and on success does what was pending.
    /// </summary>
    protected T FinishSigning<T>(string signature, AuthenticationMethod method) where T : new()
    {
        var pending = Session?.PendingSignature ?? throw new ActionRefusedException("Nothing waits for a signature.");
        var outcome = method == AuthenticationMethod.SkipSigning
            ? pending.MaySkipSigning ? SignOutcome.Success : SignOutcome.Cancelled
            : Verify(pending, signature);
        return Finished<T>(pending, outcome);
    }

    /// <summary>The strong-customer-authentication finish: PKI signature, card reader answer or itsme reference.</summary>
    protected T FinishScaSigning<T>(AuthenticationMethod method, SignFinishRequestParametersBase parameters) where T : new()
    {
        var pending = Session?.PendingSignature ?? throw new ActionRefusedException("Nothing waits for a signature.");
        var outcome = parameters switch
        {
            PkiSignFinishRequestParameters pki => Verify(pending, pki.Signature),
            UcrSignFinishRequestParameters ucr => pending.UcrPan != null && CardReader.Response(pending.UcrPan, pending.Challenge) == ucr.UcrResponse?.Replace(" ", "") ? SignOutcome.Success : WrongAttempt(pending),
            ItsmeSignFinishRequestParameters itsme => itsme.ReferenceId == pending.ItsmeReference && Bank.Itsme.TryGetValue(itsme.ReferenceId ?? "", out var request) && request.Confirmed
                && request.NationalNumber == Customer.NationalNumber ? SignOutcome.Success : SignOutcome.Cancelled,
            SkipSigningSignFinishRequestParameters when pending.MaySkipSigning => SignOutcome.Success,
            _ => SignOutcome.Cancelled
        };
        var response = Finished<T>(pending, outcome);
        if (parameters is ItsmeSignFinishRequestParameters)
        {
            Set(response, "SignFinishResponseParameters", new ItsmeSignFinishResponseParameters { ItsmeStatus = outcome == SignOutcome.Success ? AuthenticationItsmeStatus.Success : AuthenticationItsmeStatus.Cancelled });
        }

        return response;
    }

    /// <summary>
    /// The ways this kind of signing allows: PIN (biometrics where enabled), the card reader with the customer's
    /// debit cards, itsme, and skipping where the object needs no signature.
    /// </summary>
    protected T ScaConfig<T>(bool maySkipSigning = false) where T : ScaSignGetConfigResponseBase, new()
    {
        var cards = Subscription.Cards.Where(card => card.IsDebit && card.Model.IsActive).Select(card => card.Model).ToList();
        return new T
        {
            AuthenticationConfigs =
            [
                new PkiScaAuthenticationConfigModel
                {
                    ScaSigningPkiAuthenticationStatus = ScaSigningPkiAuthenticationStatus.Allowed,
                    AuthenticationModus = Session.Installation?.BiometricsEnabled == true ? AuthenticationModus.PreferBiometric : AuthenticationModus.PinOnly
                },
                new UcrScaAuthenticationConfigModel
                {
                    CardList = cards, SelectedPan = cards.FirstOrDefault()?.Pan,
                    ScaSigningUcrAuthenticationStatus = cards.Count > 0 ? ScaSigningUcrAuthenticationStatus.Allowed : ScaSigningUcrAuthenticationStatus.AllowedButNoCardsAvailable
                },
                new ItsmeScaAuthenticationConfigModel { ScaSigningItsmeAuthenticationStatus = ScaSigningItsmeAuthenticationStatus.Allowed },
                new SkipSigningScaAuthenticationConfigModel { ScaSigningSkipSigningAuthenticationStatus = maySkipSigning ? ScaSigningSkipSigningAuthenticationStatus.Allowed : ScaSigningSkipSigningAuthenticationStatus.NotAllowed }
            ]
        };
    }

    /// <summary>
    /// The strong-customer-authentication start for the way chosen: a challenge for the PIN, challenges for the
    /// card reader of the card chosen, or an itsme request.
    /// </summary>
    protected T StartScaSigning<T>(SignStartRequestParametersBase parameters, Tuple<string, byte[]> installationFile, string what, Action<object> onSigned, bool maySkipSigning = false)
        where T : ScaSignStartResponseBase, new()
    {
        var clientChallenge = parameters switch
        {
            PkiSignStartRequestParameters pki => pki.ClientCalculatedChallenge,
            UcrSignStartRequestParameters ucr => ucr.ClientCalculatedChallenge,
            _ => null
        };
        var response = StartSigning<T>(clientChallenge, installationFile, what, onSigned, maySkipSigning);
        var pending = Session.PendingSignature;
        switch (parameters)
        {
            case PkiSignStartRequestParameters:
                response.SignStartResponseParameters = new PkiSignStartResponseParameters { PinInfo = PinInfo(pending.Installation), AuthenticationModusPki = AuthenticationModus.PinOnly };
                break;
            case UcrSignStartRequestParameters ucr:
                var card = Subscription.Cards.FirstOrDefault(c => c.Model.Pan == ucr.SelectedPan && c.IsDebit) ?? throw new ActionRefusedException("Choose one of your debit cards for the card reader.");
                pending.UcrPan = card.Model.Pan;
                var code = CardReader.Challenge(pending.Challenge);
                Console.WriteLine($"[card reader] card {card.Model.Pan}, challenge {code}: the reader answers {CardReader.Response(card.Model.Pan, pending.Challenge)}");
                response.SignStartResponseParameters = new UcrSignStartResponseParameters
                {
                    Display = new MobileUcrTicketDisplayModel
                    {
                        SelectedPan = card.Model.Pan, CardList = [card.Model], UcrMethod = AuthenticationUcrMethod.M2,
                        Challenges = [new MobileDisplayableChallengeModel { DisplayValue = code, InfoMessage = what }]
                    }
                };
                break;
            case ItsmeSignStartRequestParameters:
                var itsme = Bank.NewItsmeRequest($"sign: {what}", "sign", "SignWithItsme");
                pending.ItsmeReference = itsme.Reference;
                response.SignStartResponseParameters = new ItsmeSignStartResponseParameters { ReferenceId = itsme.Reference, Url = itsme.Url };
                break;
            case SkipSigningSignStartRequestParameters when maySkipSigning:
                response.SignStartResponseParameters = new SkipSigningSignStartResponseParameters();
                break;
            default:
                throw new ActionRefusedException("This way of signing is not allowed here.");
        }

        return response;
    }

    protected static MobilePkiPinInfoModel PinInfo(Installation installation) =>
        new() { MaxPinAttempts = MaxPinAttempts, RemainingPinAttempts = Math.Max(0, MaxPinAttempts - installation.WrongSignatures) };

    /// <summary>The logged-in installation; the file the app sent, when it sent one, must be that installation's.</summary>
    protected Installation CheckInstallationFile(Tuple<string, byte[]> installationFile)
    {
        var installation = Session?.Installation ?? throw new ActionRefusedException("Log in first.");
        if (installationFile?.Item2 != null && installationFile.Item2.Length > 0 && Bank.FindInstallation(installationFile.Item2) != installation)
        {
            throw new ActionRefusedException("This installation file is not the one of the installation logged in.");
        }

        return installation;
    }

    private SignOutcome Verify(PendingSignature pending, string signature) =>
        pending.Installation.Verifies(pending.Challenge, signature) ? SignOutcome.Success : WrongAttempt(pending);

    private SignOutcome WrongAttempt(PendingSignature pending)
    {
        pending.Installation.WrongSignatures++;
        if (pending.Installation.WrongSignatures < MaxPinAttempts)
        {
            return SignOutcome.Retry;
        }

        pending.Installation.Block();
        return SignOutcome.Block;
    }

    private T Finished<T>(PendingSignature pending, SignOutcome outcome) where T : new()
    {
        var response = new T();
        if (outcome != SignOutcome.Retry)
        {
            Session.PendingSignature = null;
        }

        if (outcome == SignOutcome.Success)
        {
            pending.Installation.WrongSignatures = 0;
            pending.OnSigned?.Invoke(response);
            Console.WriteLine($"[sign] {Customer.Name}: {pending.What} signed");
        }

        Set(response, "PinInfo", PinInfo(pending.Installation));
        SetResultCode(response, outcome);
        if (outcome != SignOutcome.Success && response.GetType().GetProperty("Message") is { } message && message.GetValue(response) == null)
        {
            message.SetValue(response, Error(outcome switch
            {
                SignOutcome.Retry => "The signature is not right. Try again.",
                SignOutcome.Block => "The signature was wrong too often: this installation is blocked.",
                _ => "Not signed."
            }));
        }

        if (outcome == SignOutcome.Block)
        {
            Session.Customer = null;
            Session.Subscription = null;
            Session.Installation = null;
        }

        return response;
    }

    private static readonly Dictionary<SignOutcome, string[]> ResultNames = new()
    {
        [SignOutcome.Success] = ["Success", "Finished"],
        [SignOutcome.Retry] = ["Retry", "ErrorRetryAllowed", "NoSuccessAllowNewAttempt", "RetryAllowed", "Error"],
        [SignOutcome.Block] = ["LogoutAndBlock", "ErrorBlockInstallation", "NoSuccessBlockInstallation", "BlockInstallation", "Error"],
        [SignOutcome.Cancelled] = ["Cancelled", "Canceled", "Error"]
    };

    /// <summary>The response's ResultCode set to its enum's member for the outcome.</summary>
    protected static void SetResultCode(object response, SignOutcome outcome)
    {
        var property = response.GetType().GetProperty("ResultCode");
        if (property?.PropertyType.IsEnum != true)
        {
            return;
        }

        var name = ResultNames[outcome].FirstOrDefault(candidate => Enum.IsDefined(property.PropertyType, candidate));
        if (name != null)
        {
            property.SetValue(response, Enum.Parse(property.PropertyType, name));
        }
    }

    /// <summary>Sets a property of the response where its type has one of that name (the sign responses differ).</summary>
    protected static void Set(object target, string name, object value)
    {
        var property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
        if (property?.CanWrite == true && (value == null || property.PropertyType.IsInstanceOfType(value)))
        {
            property.SetValue(target, value);
        }
    }
}

/// <summary>
/// The customer's card reader (stand-in for the device): a challenge of 8 digits from the sign challenge, and the
/// answer the card gives for it (digits of an HMAC with the card's key).
/// </summary>
public static class CardReader
{
    public static string Challenge(string signChallenge) => Digits(SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(signChallenge)));

    public static string Response(string pan, string signChallenge) =>
        Digits(HMACSHA256.HashData(System.Text.Encoding.UTF8.GetBytes("card-key:" + pan), System.Text.Encoding.UTF8.GetBytes(Challenge(signChallenge))));

    private static string Digits(byte[] hash) => (BitConverter.ToUInt32(hash, 0) % 100_000_000).ToString("D8");
}
