// Stands in for the bank's mobile server: the session, enrolment of a device, log-in with its key, the
// subscriptions, log-out and the app's error reports.
using System.Security.Cryptography;
using NorroTor;
using NorroTor.Extensions;
using QuaroNo.Mobile.Update;
using QuaroNo.Response;
using QuaroNo.Update;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Error.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Error.Requests;
using ZalriFen.Frontend.Shared.Modules.Error.Responses;
using ZalriFen.Frontend.Shared.Modules.Installation.Enums;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Enums;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Interfaces;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Requests;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Responses;
using ZalriFen.Frontend.Shared.Modules.Logout.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Logout.Requests;
using ZalriFen.Frontend.Shared.Modules.Logout.Responses;
using ZalriFen.Frontend.Shared.Modules.Registration.Enums;
using ZalriFen.Frontend.Shared.Modules.Registration.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Registration.Requests;
using ZalriFen.Frontend.Shared.Modules.Registration.Responses;
using ZalriFen.Frontend.Shared.Modules.Session.Enums;
using ZalriFen.Frontend.Shared.Modules.Session.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Session.Requests;
using ZalriFen.Frontend.Shared.Modules.Session.Responses;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Interfaces;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Models;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Requests;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Responses;

namespace BankServer.Controllers;

public class SessionController(Server server, ServerSession session) : BankController(server, session), ISessionController
{
    /// <summary>The oldest app version the bank still serves.</summary>
    public static readonly VersionNumber MinimumAppVersion = new(1, 0, 0, 0);

    public Task<CheckSupportedResponse> CheckSupported(CheckSupportedRequest request)
    {
        var version = request.AppInfo?.VersionNumber == null ? null : request.AppInfo.GetNormalizedVersionNumber();
        var supported = version != null && (version.Major, version.Minor, version.Build).CompareTo((MinimumAppVersion.Major, MinimumAppVersion.Minor, MinimumAppVersion.Build)) >= 0;
        return Done(new CheckSupportedResponse
        {
            AllowAccess = supported, ServerStatus = ServerStatus.Available, AppStoreUrl = "market://details?id=" + request.AppInfo?.PackageName,
            SupportInfo = new SupportInfo { AppStatus = supported ? VersionSupportStatus.Supported : VersionSupportStatus.Unsupported, DeviceStatus = VersionSupportStatus.Supported, LatestAppVersion = MinimumAppVersion },
            Announcements = []
        });
    }

    public Task<StartSessionResponse> StartSession(StartSessionRequest request)
    {
        var started = Server.NewSession();
        return Done(new StartSessionResponse { SessionId = started.Id, PublicKey = started.KeyPair.ExportPublicKey() });
    }

    /// <summary>The client's AES key, opened with the session's private key; from the next call on all is encrypted.</summary>
    public Task<EstablishCommunicationResponse> EstablishCommunication(EstablishCommunicationRequest request)
    {
        try
        {
            Session.EncryptionKey = Server.Security.For(request.EncryptedSymmetricKey).DecryptAsymmetric(Session.KeyPair.GetPrivateKey()).AsByteArray();
            Server.Security.ImportSymmetricKey(Session.EncryptionKey);
        }
        catch (Exception exception) when (exception is CryptographicException or ArgumentException or NullReferenceException)
        {
            throw new ActionRefusedException("The session key could not be read.");
        }

        Session.EndpointKey = Server.Security.ExportSymmetricKey(new SymmetricKeyWithIv(Server.Security.GenerateRandomBytes(32), Server.Security.GenerateRandomBytes(16)));
        Session.EncryptFromNextCall = true;
        return Done(new EstablishCommunicationResponse { EndpointKey = Session.EndpointKey });
    }

    public Task<KeepSessionAliveResponse> KeepSessionAlive(KeepSessionAliveRequest request) =>
        Done(new KeepSessionAliveResponse { ResultCode = Session.Customer != null ? GeneralResultCode.Success : GeneralResultCode.Error });

    public Task<CheckSessionAliveResponse> CheckSessionAlive(CheckSessionAliveRequest request) =>
        Done(new CheckSessionAliveResponse { IsSessionAlive = Session.Customer != null });

    public Task<GetAuthenticationModusResponse> GetAuthenticationModus(GetAuthenticationModusRequest request) =>
        Done(new GetAuthenticationModusResponse
        {
            AuthenticationModus = request.BiometricAuthenticationAvailable && Session.Installation?.BiometricsEnabled == true ? AuthenticationModus.PreferBiometric : AuthenticationModus.PinOnly
        });

    public Task<GetInfoInstallationFileResponse> GetInfoInstallationFile(GetInfoInstallationFileRequest request)
    {
        var installation = Session.Installation ?? throw new ActionRefusedException("Log in first.");
        return Done(new GetInfoInstallationFileResponse { InstallationFileName = installation.FileName, CurrentTime = DateTime.Now });
    }

    public Task<GetLinkedAppInfoResponse> GetLinkedAppInfo(GetLinkedAppInfoRequest request) => Done(new GetLinkedAppInfoResponse
    {
        MobileAtSelvezoPackageName = "be.galvelio.mobile", MobileProAtSelvezoPackageName = "be.galvelio.mobilepro", VerzekerenAtSelvezoPackageName = "be.galvelio.insurance",
        BeleggenAtSelvezoPackageName = "be.galvelio.invest", PayconiqPackageName = "com.payconiq.customers"
    });
}

/// <summary>
/// Enrolment: the activation codes of the letter, then the device's new key pair (its private half encrypted with
/// the PIN's key), then the customer confirms the code shown in web banking (with itsme's codes no confirmation is
/// needed) and the device gets its installation file; the letter's installation number is then used up.
/// </summary>
public class RegistrationController(Server server, ServerSession session) : BankController(server, session), IRegistrationController
{
    public Task<StartRegistrationResponse> StartRegistration(StartRegistrationRequest request)
    {
        Session.Registration = null;
        return Done(new StartRegistrationResponse { UrlFaqBiometrics = "https://bank.example/faq/biometrics" });
    }

    public Task<PostRegistrationCodesResponse> PostRegistrationCodes(PostRegistrationCodesRequest request)
    {
        var subscription = Bank.Subscriptions.FirstOrDefault(s => s.Number == Banking.Plain(request.AbonnementNr));
        if (subscription == null || subscription.InstallationNumber == null || subscription.InstallationNumber != Banking.Plain(request.InstallationNumberWithCheckDigit))
        {
            return Done(new PostRegistrationCodesResponse { ResultCode = GeneralResultCode.Error, Message = Error("These activation codes are not known. Check the letter you received.") });
        }

        Session.Registration = new Registration
        {
            Subscription = subscription, InstallationNumber = subscription.InstallationNumber,
            Type = Session.Registration?.Type ?? RegistrationType.ReceivedCodes
        };
        return Done(new PostRegistrationCodesResponse());
    }

    /// <summary>The new public key must verify the device id signed with its private half.</summary>
    public Task<PostPasswordResponse> PostPassword(PostPasswordRequest request)
    {
        var registration = Session.Registration ?? throw new ActionRefusedException("Enter the activation codes first.");
        var info = request.RegistrationInfo;
        bool signed;
        try
        {
            signed = Server.Security.For(Convert.FromBase64String(info.Challenge)).VerifySignature(Convert.FromBase64String(info.PublicKey).ImportPublicKey(), System.Text.Encoding.UTF8.GetBytes(info.DeviceId));
        }
        catch (Exception exception) when (exception is FormatException or CryptographicException or ArgumentException or NullReferenceException)
        {
            signed = false;
        }

        if (!signed)
        {
            return Done(new PostPasswordResponse { ResultCode = GeneralResultCode.Error, Message = Error("The key of this device could not be checked.") });
        }

        registration.PublicKey = info.PublicKey;
        registration.EncryptedPrivateKey = $"{info.EncryptedPrivateKey}#{info.Salt}#{info.Iv}";
        registration.DeviceId = info.DeviceId;
        registration.DeviceModel = $"{info.DeviceModel} ({info.DeviceOs})";
        var itsme = request.RegistrationType == RegistrationType.Itsme || Session.Registration.Type == RegistrationType.Itsme;
        registration.Confirmed = itsme;
        registration.ConfirmationCode = itsme ? null : RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6");
        if (!Bank.Registrations.Contains(registration))
        {
            Bank.Registrations.Add(registration);
        }

        if (!itsme)
        {
            Console.WriteLine($"[web banking] {registration.Subscription.Holder.Name}: confirm enrolment of {registration.DeviceModel} with code {registration.ConfirmationCode} " +
                              $"(POST /webbanking/confirm?subscription={registration.Subscription.Number}&code={registration.ConfirmationCode})");
        }

        return Done(new PostPasswordResponse { ConfirmationCode = registration.ConfirmationCode, ConfirmInBackground = itsme });
    }

    public Task<ConfirmRegistrationResponse> ConfirmRegistration(ConfirmRegistrationRequest request)
    {
        var registration = Session.Registration;
        if (registration?.PublicKey == null)
        {
            return Done(new ConfirmRegistrationResponse { ResultCode = RegistrationAction.Restart, Message = Error("The enrolment was not started. Start again.") });
        }

        if (!registration.Confirmed)
        {
            return Done(new ConfirmRegistrationResponse { ResultCode = RegistrationAction.ConfirmationNeeded, Message = Info("Confirm the code in web banking.") });
        }

        if (registration.Installation == null)
        {
            var subscription = registration.Subscription;
            var id = Bank.NewId();
            registration.Installation = new Installation
            {
                Id = id, Customer = subscription.Holder, FileName = Installation.FileNameOf(id, 1), Contents = RandomNumberGenerator.GetBytes(48), PublicKey = registration.PublicKey,
                EncryptedPrivateKey = registration.EncryptedPrivateKey, DeviceId = registration.DeviceId, DeviceModel = registration.DeviceModel,
                BiometricsEnabled = request.IsFingerPrintEnabled, InstallationNumber = registration.InstallationNumber
            };
            Bank.Installations.Add(registration.Installation);
            Console.WriteLine($"[installation] {subscription.Holder.Name}: {registration.DeviceModel} enrolled as installation {id}");
            Bank.SendLetter(subscription);
        }

        var installation = registration.Installation;
        return Done(new ConfirmRegistrationResponse
        {
            ResultCode = RegistrationAction.Finished, InstallationFile = Convert.ToBase64String(installation.Contents), InstallationFileName = installation.FileName,
            UserFirstName = installation.Customer.FirstName, UserLastName = installation.Customer.LastName
        });
    }

    public Task<CreateItsMeSessionRegistrationResponse> CreateItsMeSessionRegistration(CreateItsMeSessionRegistrationRequest request)
    {
        var itsme = Bank.NewItsmeRequest("enrol a device", "registration", "RegistrationMobile");
        Session.Registration = new Registration { Type = RegistrationType.Itsme };
        return Done(new CreateItsMeSessionRegistrationResponse { Url = itsme.Url, ReferenceId = itsme.Reference, UrlRedirectSelvezo = "https://sign.bank.example/itsme" });
    }

    /// <summary>The activation codes of the customer itsme identified (a new installation number is sent for it).</summary>
    public Task<GetItsmeRegistrationInfoResponse> GetItsmeRegistrationInfo(GetItsmeRegistrationInfoRequest request)
    {
        if (!Bank.Itsme.TryGetValue(request.ItsMeReferenceId ?? string.Empty, out var itsme) || itsme.Refused)
        {
            return Done(new GetItsmeRegistrationInfoResponse { ResultCode = GetItsmeRegistrationCodesResultCode.ItsmeCancelled, Message = Error("itsme did not identify you.") });
        }

        if (!itsme.Confirmed)
        {
            return Done(new GetItsmeRegistrationInfoResponse { ResultCode = GetItsmeRegistrationCodesResultCode.ItsmeFailure, Message = Error("Confirm in the itsme app first.") });
        }

        var customer = Bank.Customers.FirstOrDefault(c => c.NationalNumber == itsme.NationalNumber);
        var subscription = customer?.Subscriptions.FirstOrDefault();
        if (subscription == null)
        {
            return Done(new GetItsmeRegistrationInfoResponse { ResultCode = GetItsmeRegistrationCodesResultCode.RegistrationRefusedUserIsNotClient, Message = Error("You are not a customer of the bank yet.") });
        }

        Session.Registration = new Registration { Type = RegistrationType.Itsme, Subscription = subscription };
        return Done(new GetItsmeRegistrationInfoResponse { UserAccountNumber = subscription.Number, InstallationNumberWithCheckDigit = subscription.InstallationNumber });
    }
}

/// <summary>
/// Log-in: the installation files of the device name their users and get a fresh challenge each; the signature of
/// the challenge logs in (three wrong ones block the installation); a customer with several subscriptions chooses.
/// </summary>
public class LoginPkiController(Server server, ServerSession session) : BankController(server, session), ILoginPkiController
{
    public Task<LoginConfigResponse> GetLoginConfig(LoginConfigRequest request) => Done(new LoginConfigResponse
    {
        EnabledRegistrationTypes = [RegistrationType.ReceivedCodes, RegistrationType.Itsme, RegistrationType.Office, RegistrationType.OnlineAtSelvezo],
        IsRegistratieViaVestigingEnabled = true, IsMultiLanguageEnabled = true, IsMobilePaymentRetrieveEnabled = true, IsMobilePaymentInitiateEnabled = true,
        QrCodesSupportUri = "https://bank.example/qr"
    });

    public Task<ProcessInstallationFileResponse> ProcessInstallationFile(ProcessInstallationFileRequest request)
    {
        var results = new Dictionary<string, InstallationFileResult>();
        foreach (var (fileName, contents) in request.InstallationFiles ?? [])
        {
            var installation = Bank.FindInstallation(contents);
            if (installation == null || installation.Status == LoginUserStatus.Verwijderd)
            {
                results[fileName] = new InstallationFileResult { Status = InstallationFileStatus.Invalid };
                continue;
            }

            installation.Challenge = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
            results[fileName] = new InstallationFileResult
            {
                Status = InstallationFileStatus.Valid,
                User = new LoginUser
                {
                    Id = installation.Id, FirstName = installation.Customer.FirstName, LastName = installation.Customer.LastName, LastLogin = installation.LastLogin,
                    Status = installation.Status, CanAuthenticate = installation.Status == LoginUserStatus.Actief, EnablePinAuthentication = true,
                    EnableFingerprintAuthentication = installation.BiometricsEnabled, Challenge = installation.Challenge, EncryptedPrivateKey = installation.EncryptedPrivateKey,
                    InstallationFileName = installation.FileName, AantalVerkeerdeHandtekeningen = installation.WrongSignatures, Preselect = true
                }
            };
        }

        return Done(new ProcessInstallationFileResponse { InstallationFiles = results, EnableNewRegistration = true });
    }

    public Task<AttemptLoginPkiResponse> AttemptLoginPki(AttemptLoginPkiRequest request)
    {
        var installation = Bank.Installations.FirstOrDefault(i => i.Id == request.UserId && i.Challenge != null)
                           ?? throw new ActionRefusedException("This user is not enrolled on this device.");
        if (installation.Status != LoginUserStatus.Actief)
        {
            return Done(new AttemptLoginPkiResponse { ResultCode = AttemptLoginResult.NoSuccessBlockInstallation, Message = Error("This installation is blocked.") });
        }

        var xs2a = request.StartupModus == StartupModus.Xs2a && request.Signature == null;
        if (!xs2a && !installation.Verifies(installation.Challenge, request.Signature))
        {
            installation.WrongSignatures++;
            installation.Challenge = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
            if (installation.WrongSignatures >= MaxPinAttempts)
            {
                installation.Block();
                return Done(new AttemptLoginPkiResponse { ResultCode = AttemptLoginResult.NoSuccessBlockInstallation, Message = Error("Wrong too often: this installation is blocked.") });
            }

            return Done(new AttemptLoginPkiResponse { ResultCode = AttemptLoginResult.NoSuccessAllowNewAttempt, Challenge = installation.Challenge, Message = Error("Wrong PIN. Try again.") });
        }

        installation.WrongSignatures = 0;
        installation.LastLogin = DateTime.Now;
        Session.Installation = installation;
        Session.Customer = installation.Customer;
        Session.Xs2aOnly = xs2a;
        var subscriptions = installation.Customer.Subscriptions;
        Session.Subscription = subscriptions.Count == 1 ? subscriptions[0] : null;
        Console.WriteLine($"[login] {installation.Customer.Name} on {installation.DeviceModel}{(xs2a ? " for a third party's request" : "")}");
        return Done(new AttemptLoginPkiResponse
        {
            ResultCode = subscriptions.Count == 1 ? AttemptLoginResult.Success : AttemptLoginResult.SuccessSelectAbo, PreferredUserLanguage = installation.Customer.Language,
            AvailableUserAccounts = subscriptions.Select(UserAccountController.Selection).ToList(), ServerStatus = ServerStatus.Available
        });
    }

    public Task<SelectAbonnementResponse> SelectAbonnement(SelectAbonnementRequest request)
    {
        var subscription = Customer.Subscriptions.FirstOrDefault(s => s.Number == Banking.Plain(request.AbonnementNr));
        if (subscription == null)
        {
            return Done(new SelectAbonnementResponse { ResultCode = SelectAbonnementResult.NoSuccess, Message = Error("This subscription is not yours.") });
        }

        Session.Subscription = subscription;
        return Done(new SelectAbonnementResponse());
    }

    public Task<AfterLoginResponse> AfterLogin(AfterLoginRequest request) => Done(AfterLoginResponse());

    public Task<AfterLoginResponse> AfterLoginXS2A(AfterLoginRequest request) => Done(AfterLoginResponse());

    private AfterLoginResponse AfterLoginResponse()
    {
        _ = Subscription;
        return new AfterLoginResponse
        {
            Landen = Countries.Select(country => new LandShared { Iso = country.Iso, Naam = country.Name }).ToList(),
            MuntLanden = Countries.Select(country => new MuntLandShared { Land = new LandShared { Iso = country.Iso, Naam = country.Name }, MuntIso = "EUR", SepaOverschrijving = true, EuropeseOverschrijving = true, LengteIban = country.IbanLength }).ToList(),
            UserActivityCheckerParameters = new UserActivityCheckerParameters(60, 240, 60),
            FeatureFlags = UserAccountController.Features(Subscription), WebsiteUrls = UserAccountController.Urls, ProfileModel = new ProfileModel { CanEditIsVerificationOfPayeeOptOut = true },
            IsOnlineTransactionsBlocked = Customer.OnlineTransactionsBlocked, IsPaymentFilesEnabled = Subscription.Type == UserAccountType.Professional, IsBankSwitchEnabled = true, IsScaItsmeEnabled = true
        };
    }

    public Task<RemoveMobileInstallationFromLoginResponse> RemoveMobileInstallationFromLogin(RemoveMobileInstallationFromLoginRequest request)
    {
        foreach (var installation in (request.InstallationFiles ?? []).Values.Select(Bank.FindInstallation).Where(i => i != null))
        {
            installation.Status = LoginUserStatus.Verwijderd;
            Console.WriteLine($"[installation] {installation.Customer.Name}: installation {installation.Id} removed from the log-in page");
        }

        return Done(new RemoveMobileInstallationFromLoginResponse());
    }

    public static readonly (string Iso, string Name, int IbanLength)[] Countries =
        [("BE", "België", 16), ("NL", "Nederland", 18), ("LU", "Luxemburg", 20), ("FR", "Frankrijk", 27), ("DE", "Duitsland", 22), ("ES", "Spanje", 24), ("IT", "Italië", 27), ("PT", "Portugal", 25), ("GB", "Verenigd Koninkrijk", 22), ("US", "Verenigde Staten", 0)];
}

public class UserAccountController(Server server, ServerSession session) : BankController(server, session), IUserAccountController
{
    public static readonly ZalriFen.Frontend.Shared.Modules.LoginPKI.Models.WebsiteUrlsModel Urls = new()
    {
        UrlFaq = "https://bank.example/faq", UrlAppointment = "https://bank.example/appointment", UrlFindOffice = "https://bank.example/offices",
        UrlInstantPaymentInfo = "https://bank.example/instant", UrlLimitsInfo = "https://bank.example/limits"
    };

    public static UserAccountSelectionModel Selection(Subscription subscription) => new()
    {
        UserAccountNumber = subscription.Number, UserAccountName = subscription.Name, UserAccountType = subscription.Type, UserAccountTypeDisplay = subscription.Type.ToString(),
        UserAccountDescription = subscription.Type == UserAccountType.Professional ? "Professional" : "Private", IsMainUserAccount = subscription == subscription.Holder.Subscriptions[0],
        ProfilePictureByteArray = subscription.Holder.ProfilePicture
    };

    public static FeatureFlagsModel Features(Subscription subscription) => new()
    {
        IsPaymentFilesEnabled = subscription.Type == UserAccountType.Professional, IsBankSwitchEnabled = true, IsScaItsmeEnabled = true, IsVopEnabled = true, IsFavoritePaymentCardSelectionEnabled = true
    };

    public Task<GetOverviewItemsToSignResponse> GetOverviewItemsToSign(GetOverviewItemsToSignRequest request) => Done(new GetOverviewItemsToSignResponse
    {
        CountTransfersToSign = ToSign.Transfers(Subscription), CountDocumentsToSign = ToSign.Documents(Subscription), CountPaymentFilesToSign = ToSign.PaymentFiles(Subscription)
    });

    public Task<GetUserAccountsResponse> GetUserAccounts(GetUserAccountsRequest request) => Done(new GetUserAccountsResponse
    {
        IsMobileInstallationValid = Session.Installation?.Status == LoginUserStatus.Actief, CurrentUserAccountNumber = Session.Subscription?.Number,
        AvailableUserAccounts = Customer.Subscriptions.Select(Selection).ToList()
    });

    public Task<ChangeUserAccountResponse> ChangeUserAccount(ChangeUserAccountRequest request)
    {
        var subscription = Customer.Subscriptions.FirstOrDefault(s => s.Number == Banking.Plain(request.UserAccountNumber));
        if (subscription == null)
        {
            return Done(new ChangeUserAccountResponse { ResultCode = ChangeUserAccountResult.NotChanged, Message = Error("This subscription is not yours.") });
        }

        Session.Subscription = subscription;
        Session.PendingSignature = null;
        return Done(new ChangeUserAccountResponse
        {
            FeatureFlags = Features(subscription), WebsiteUrls = Urls, IsOnlineTransactionsBlocked = Customer.OnlineTransactionsBlocked,
            IsPaymentFilesEnabled = subscription.Type == UserAccountType.Professional, IsBankSwitchEnabled = true, IsScaItsmeEnabled = true
        });
    }

    public Task<GetOverviewBadgesResponse> GetOverviewBadges(GetOverviewBadgesRequest request) => Done(new GetOverviewBadgesResponse
    {
        CountTransfersToSign = ToSign.Transfers(Subscription), CountDocumentsToSign = ToSign.Documents(Subscription), CountPaymentFilesToSign = ToSign.PaymentFiles(Subscription),
        CountUnreadPersonalMessages = ToSign.UnreadMessages(Subscription), IsCreditCardStatementAvailable = Subscription.Cards.Any(card => !card.IsDebit),
        IsCountTransfersToSignSuccess = true, IsCountDocumentsToSignSuccess = true, IsCountPaymentFilesToSignSuccess = true, IsCountUnreadPersonalMessagesSuccess = true, IsCreditCardStatementAvailableSucces = true
    });

    public Task<GetOverviewProductsResponse> GetOverviewProducts(GetOverviewProductsRequest request)
    {
        var accounts = Subscription.Accounts.Where(a => a.Model.Category is ZalriFen.Frontend.Shared.Modules.BankAccount.Enums.BankAccountCategory.Checking or ZalriFen.Frontend.Shared.Modules.BankAccount.Enums.BankAccountCategory.Saving).Count();
        return Done(new GetOverviewProductsResponse
        {
            CountAccounts = accounts, CountCards = Subscription.Cards.Count, CountInvestments = Subscription.Investments.Count,
            CountLoans = Subscription.Accounts.Count(a => a.Model.Category == ZalriFen.Frontend.Shared.Modules.BankAccount.Enums.BankAccountCategory.Loan),
            IsCreditCardStatementAvailable = Subscription.Cards.Any(card => !card.IsDebit),
            IsCountAccountsSucces = true, IsCountCardsSucces = true, IsCountInvestmentsSucces = true, IsCountLoansSucces = true, IsCreditCardStatementAvailableSucces = true
        });
    }
}

/// <summary>What waits for the customer's signature or reading, counted for the badges.</summary>
public static class ToSign
{
    public static int Transfers(Subscription subscription) => subscription.StoredTransfers.Count(t => t.Status == ZalriFen.Frontend.Shared.Modules.StoredTransfers.Enums.StoredTransferStatus.Unsigned);
    public static int Documents(Subscription subscription) => subscription.Documents.Count(d => d.CanUserSign);
    public static int PaymentFiles(Subscription subscription) => subscription.PaymentFiles.Count(f => f.Model.SigningStatus == ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums.PaymentFileSigningStatus.CanSign);
    public static int UnreadMessages(Subscription subscription) => subscription.Messages.Count(m => !m.IsDocument && m.Model.Status == ZalriFen.Frontend.Shared.Modules.Communication.Enums.CommunicationMessageStatus.Unread);
}

public class LogoutController(Server server, ServerSession session) : BankController(server, session), ILogoutController
{
    public Task<LogoutResponse> Logout(LogoutRequest request)
    {
        if (Session.Customer != null)
        {
            Console.WriteLine($"[logout] {Session.Customer.Name}{(request.IsForcedLogout ? " (forced)" : "")}");
        }

        Session.Customer = null;
        Session.Subscription = null;
        Session.Installation = null;
        Session.PendingSignature = null;
        Session.Validated.Clear();
        return Done(new LogoutResponse());
    }
}

public class ErrorController(Server server, ServerSession session) : BankController(server, session), IErrorController
{
    public Task<HandleErrorResponse> HandleAppError(HandleErrorRequest request)
    {
        Console.WriteLine($"[app error] {(request.IsUnhandledException ? "unhandled" : "handled")}: {request.ErrorMessage} ({request.AppInfo?.VersionName}, {request.DeviceInfo?.DeviceName})");
        return Done(new HandleErrorResponse());
    }
}
