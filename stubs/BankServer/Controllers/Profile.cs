// Stands in for the bank's mobile server: the profile and settings (contact data, picture, biometrics, instant
// payments, limits, blocking), changing the PIN, favourites and investments.
using System.Security.Cryptography;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Enums;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Interfaces;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Requests;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Responses;
using ZalriFen.Frontend.Shared.Modules.Favorites.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Favorites.Requests;
using ZalriFen.Frontend.Shared.Modules.Favorites.Responses;
using ZalriFen.Frontend.Shared.Modules.Installation.Enums;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;
using ZalriFen.Frontend.Shared.Modules.Investments.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Investments.Request;
using ZalriFen.Frontend.Shared.Modules.Investments.Response;
using LoginUserStatus = ZalriFen.Frontend.Shared.Modules.LoginPKI.Models.LoginUserStatus;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums;
using ZalriFen.Frontend.Shared.Modules.Settings.Enums;
using ZalriFen.Frontend.Shared.Modules.Settings.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Settings.Models;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.About;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Biometric;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Communication;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Customer;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Installation;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.InstantPayment;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Profile;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Security;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.About;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Biometric;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Communication;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Customer;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Installation;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.InstantPayment;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Profile;
using ZalriFen.Frontend.Shared.Modules.Settings.Responses.Security;

namespace BankServer.Controllers;

public class SettingsController(Server server, ServerSession session) : BankController(server, session), ISettingsController
{
    /// <summary>The daily limits the customer may choose, and the instant payment limits.</summary>
    public static readonly List<decimal> DailyLimits = [500, 1000, 2500, 5000, 10000], InstantLimits = [250, 500, 1000, 2500, 5000];

    /// <summary>The communication preference questions (ids as the app knows them) and their texts.</summary>
    public static readonly (int Id, string Text)[] Questions =
        [(13, "Online and in the app"), (11, "By e-mail"), (5, "Daily banking"), (6, "Credit"), (7, "Saving and investing"), (8, "Insurance"), (3, "News not about products"), (2, "Information made for me")];

    public Task<GetAboutInfoResponse> GetAboutInfo(GetAboutInfoRequest request) => Done(new GetAboutInfoResponse
    {
        UserAccountNumber = Subscription.Number, UserAccountName = Subscription.Name, UserAccountUsername = Customer.Name, InstallationNumber = Session.Installation?.InstallationNumber,
        CardNumber = Subscription.Cards.FirstOrDefault(c => c.IsDebit)?.Model.Pan, IsTransferToBeneficiariesPossible = true, HelpdeskInfo = "Our help desk answers on working days from 8 to 20.",
        LegalStatement = "Galvelio NV, bank.", HelpdeskEmail = "help@bank.example", HelpdeskEmailUri = "mailto:help@bank.example", HelpdeskTel = "+32 78 00 00 00", HelpdeskTelUri = "tel:+3278000000",
        Copyright = $"© {DateTime.Today.Year} Galvelio", CopyrightUri = "https://bank.example", GeneralRegulationsUri = "https://bank.example/regulations",
        MobileRegulationsUri = "https://bank.example/regulations/mobile", PrivacyStatementUri = "https://bank.example/privacy"
    });

    public Task<GetDailyLimitsResponse> GetDailyLimits(GetDailyLimitsRequest request) => Done(new GetDailyLimitsResponse
    {
        DailyLimitMobile = Customer.DailyLimit, DailyLimitMobileRemaining = Customer.RemainingToday, IsDailyLimitMobileVisible = true,
        DailyLimitMobileToUnsignedBeneficiaries = 500, DailyLimitMobileToUnsignedBeneficiariesRemaining = Math.Min(500, Customer.RemainingToday), IsDailyLimitMobileToUnsignedBeneficiariesVisible = true,
        DailyLimitOnline = Customer.DailyLimit, DailyLimitOnlineRemaining = Customer.RemainingToday, IsDailyLimitOnlineVisible = true
    });

    public Task<GetInstantPaymentLimitsResponse> GetInstantPaymentLimits(GetInstantPaymentLimitsRequest request) =>
        Done(new GetInstantPaymentLimitsResponse { InstantPaymentLimit = Customer.InstantPaymentLimit });

    public Task<GetCustomerInfoResponse> GetCustomerInfo(GetCustomerInfoRequest request) => Done(new GetCustomerInfoResponse
    {
        CustomerInfo = new CustomerInfoModel
        {
            CustomerNumber = Customer.Id, Name = Customer.FirstName, LastName = Customer.LastName, DateOfBirth = Customer.BirthDate, Street = Customer.Street, StreetNumber = Customer.StreetNumber,
            ZipCode = Customer.ZipCode, Residence = Customer.City, Country = "België", NationalIdentificationNumber = Customer.NationalNumber, ExpirationDateEId = DateTime.Today.AddYears(4),
            Nationality = "Belg", PhoneNumber = Customer.Phone, CellphoneNumber = Customer.Cellphone, Email = Customer.Email, InvestorProfile = InvestorProfile.DynamicC,
            InvestorProfileDescription = "Dynamic", InvestorProfileDate = DateTime.Today.AddYears(-1), IsMinor = Customer.BirthDate > DateTime.Today.AddYears(-18)
        }
    });

    public Task<UpdateCustomerInfoResponse> UpdateCustomerInfo(UpdateCustomerInfoRequest request)
    {
        var value = request.Value?.Trim();
        var problem = request.Attribute switch
        {
            ProfileAttribute.EmailAddress when !System.Text.RegularExpressions.Regex.IsMatch(value ?? "", @"^[^@\s]+@[^@\s]+\.[^@\s]+$") => "This is no e-mail address.",
            ProfileAttribute.PhoneNumber or ProfileAttribute.CellPhoneNumber when !System.Text.RegularExpressions.Regex.IsMatch(value ?? "", @"^\+?[0-9 /.-]{8,20}$") => "This is no phone number.",
            _ => null
        };
        if (problem != null)
        {
            return Done(new UpdateCustomerInfoResponse { ResultCode = GeneralResultCode.Error, Message = Error(problem) });
        }

        switch (request.Attribute)
        {
            case ProfileAttribute.EmailAddress: Customer.Email = value; break;
            case ProfileAttribute.PhoneNumber: Customer.Phone = value; break;
            case ProfileAttribute.CellPhoneNumber: Customer.Cellphone = value; break;
            case ProfileAttribute.UserPreferences: Customer.Language = value; break;
        }

        return Done(new UpdateCustomerInfoResponse());
    }

    public Task<GetProfileResponse> GetProfile(GetProfileRequest request) => Done(new GetProfileResponse
    {
        ProfilePicture = Customer.ProfilePicture, HasProfilePicture = Customer.ProfilePicture != null, IsBiometricAuthEnabled = Session.Installation?.BiometricsEnabled == true,
        CanUserManageInstantPayment = true, IsInstantPaymentEnabled = Customer.InstantPaymentEnabled, UrlInstantPaymentInfo = UserAccountController.Urls.UrlInstantPaymentInfo
    });

    /// <summary>The avatars to choose from: small images of the bank's colours.</summary>
    public Task<GetAvatarsResponse> GetAvatars(GetAvatarsRequest request) =>
        Done(new GetAvatarsResponse { Images = new[] { "#2E7D32", "#1565C0", "#C62828", "#F9A825" }.Select(Avatar).ToList() });

    public Task<UpdateProfilePictureResponse> UpdateProfilePicture(UpdateProfilePictureRequest request)
    {
        if (request.NewProfilePicture == null || request.NewProfilePicture.Length == 0 || request.NewProfilePicture.Length > 2_000_000)
        {
            return Done(new UpdateProfilePictureResponse { ResultCode = GeneralResultCode.Error, Message = Error("A picture of at most 2 MB is needed.") });
        }

        Customer.ProfilePicture = request.NewProfilePicture;
        return Done(new UpdateProfilePictureResponse());
    }

    public Task<DeleteProfilePictureResponse> DeleteProfilePicture(DeleteProfilePictureRequest request)
    {
        Customer.ProfilePicture = null;
        return Done(new DeleteProfilePictureResponse());
    }

    public Task<EnableBiometricAuthenticationSignStartResponse> EnableBiometricAuthenticationSignStart(EnableBiometricAuthenticationSignStartRequest request)
    {
        var installation = Session.Installation;
        return Done(StartSigning<EnableBiometricAuthenticationSignStartResponse>(null, request.InstallationFileInfo, "biometric log-in on this device", _ => installation.BiometricsEnabled = true));
    }

    public Task<EnableBiometricAuthenticationSignFinishResponse> EnableBiometricAuthenticationSignFinish(EnableBiometricAuthenticationSignFinishRequest request) =>
        Done(FinishSigning<EnableBiometricAuthenticationSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    public Task<DisableBiometricAuthenticationResponse> DisableBiometricAuthentication(DisableBiometricAuthenticationRequest request)
    {
        CheckInstallationFile(null).BiometricsEnabled = false;
        return Done(new DisableBiometricAuthenticationResponse());
    }

    public Task<EnableInstantPaymentSignStartResponse> EnableInstantPaymentSignStart(EnableInstantPaymentSignStartRequest request) =>
        Done(StartSigning<EnableInstantPaymentSignStartResponse>(null, request.InstallationFileInfo, "instant payments on", _ => Customer.InstantPaymentEnabled = true));

    public Task<EnableInstantPaymentSignFinishResponse> EnableInstantPaymentSignFinish(EnableInstantPaymentSignFinishRequest request) =>
        Done(FinishSigning<EnableInstantPaymentSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    public Task<DisableInstantPaymentResponse> DisableInstantPayment(DisableInstantPaymentRequest request)
    {
        Customer.InstantPaymentEnabled = false;
        return Done(new DisableInstantPaymentResponse());
    }

    /// <summary>The installation logged in is removed: its file no longer logs in.</summary>
    public Task<RemoveMobileInstallationResponse> RemoveMobileInstallation(RemoveMobileInstallationRequest request)
    {
        var installation = CheckInstallationFile(null);
        installation.Status = LoginUserStatus.Verwijderd;
        Console.WriteLine($"[installation] {Customer.Name}: installation {installation.Id} removed");
        Session.Customer = null;
        Session.Subscription = null;
        Session.Installation = null;
        return Done(new RemoveMobileInstallationResponse());
    }

    /// <summary>Blocks every online payment of the customer (undone at the office) and this installation.</summary>
    public Task<BlockOnlineTransactionsResponse> BlockOnlineTransactions(BlockOnlineTransactionsRequest request)
    {
        Customer.OnlineTransactionsBlocked = true;
        CheckInstallationFile(null).Block();
        return Done(new BlockOnlineTransactionsResponse { Message = Info("Online payments are blocked. Contact your office to unblock them.") });
    }

    public Task<GetCommunicationPreferencesResponse> GetCommunicationPreferences(GetCommunicationPreferencesRequest request) =>
        Done(new GetCommunicationPreferencesResponse { Questions = QuestionModels(Session.Customer?.CommunicationAnswers ?? []) });

    public Task<UpdateCommunicationPreferencesResponse> UpdateCommunicationPreferences(UpdateCommunicationPreferencesRequest request)
    {
        var answers = request.Answers ?? [];
        if (answers.Any(a => Questions.All(q => q.Id != a.QuestionId) || a.Value is not ("true" or "false")))
        {
            return Done(new UpdateCommunicationPreferencesResponse { ResultCode = GeneralResultCode.Error, Message = Error("Answer each question with yes or no.") });
        }

        Customer.CommunicationAnswers = Customer.CommunicationAnswers.Where(old => answers.All(a => a.QuestionId != old.QuestionId)).Concat(answers).ToList();
        return Done(new UpdateCommunicationPreferencesResponse());
    }

    public Task<ModifyDailyLimitValidateResponse> ModifyDailyLimitValidate(ModifyDailyLimitValidateRequest request) => Done(new ModifyDailyLimitValidateResponse
    {
        AdjustableDailyLimits = DailyLimits, MinAdjustableDailyLimit = DailyLimits[0], MaxAdjustableDailyLimit = DailyLimits[^1],
        Message = request.ModifiedDailyLimit is { } wanted && !DailyLimits.Contains(wanted) ? Error("Choose one of the limits offered.") : null
    });

    public Task<ModifyDailyLimitSignGetConfigResponse> ModifyDailyLimitSignGetConfig(ModifyDailyLimitSignGetConfigRequest request) =>
        Done(ScaConfig<ModifyDailyLimitSignGetConfigResponse>(request.RequestedDailyLimit < Customer.DailyLimit));

    public Task<ModifyDailyLimitSignStartResponse> ModifyDailyLimitSignStart(ModifyDailyLimitSignStartRequest request)
    {
        if (!DailyLimits.Contains(request.RequestedDailyLimit))
        {
            throw new ActionRefusedException("Choose one of the limits offered.");
        }

        return Done(StartScaSigning<ModifyDailyLimitSignStartResponse>(request.SignStartRequestParameters, request.InstallationFileInfo, $"daily limit {request.RequestedDailyLimit:0}",
            _ => Customer.DailyLimit = request.RequestedDailyLimit, request.RequestedDailyLimit < Customer.DailyLimit));
    }

    public Task<ModifyDailyLimitSignFinishResponse> ModifyDailyLimitSignFinish(ModifyDailyLimitSignFinishRequest request) =>
        Done(FinishScaSigning<ModifyDailyLimitSignFinishResponse>(request.AuthenticationMethod, request.SignFinishRequestParameters));

    public Task<ModifyInstantPaymentTransactionLimitValidateResponse> ModifyInstantPaymentTransactionLimitValidate(ModifyInstantPaymentTransactionLimitValidateRequest request) => Done(new ModifyInstantPaymentTransactionLimitValidateResponse
    {
        AdjustableInstantPaymentTransactionLimits = InstantLimits, MinInstantPaymentTransactionLimit = InstantLimits[0], MaxInstantPaymentTransactionLimit = InstantLimits[^1],
        Message = request.ModifiedInstantPaymentTransactionLimit is { } wanted && !InstantLimits.Contains(wanted) ? Error("Choose one of the limits offered.") : null
    });

    public Task<ModifyInstantPaymentTransactionLimitSignGetConfigResponse> ModifyInstantPaymentTransactionLimitSignGetConfig(ModifyInstantPaymentTransactionLimitSignGetConfigRequest request) =>
        Done(ScaConfig<ModifyInstantPaymentTransactionLimitSignGetConfigResponse>(request.RequestedInstantPaymentTransactionLimit < Customer.InstantPaymentLimit));

    public Task<ModifyInstantPaymentTransactionLimitSignStartResponse> ModifyInstantPaymentTransactionLimitSignStart(ModifyInstantPaymentTransactionLimitSignStartRequest request)
    {
        if (!InstantLimits.Contains(request.RequestedInstantPaymentTransactionLimit))
        {
            throw new ActionRefusedException("Choose one of the limits offered.");
        }

        return Done(StartScaSigning<ModifyInstantPaymentTransactionLimitSignStartResponse>(request.SignStartRequestParameters, request.InstallationFileInfo, $"instant payment limit {request.RequestedInstantPaymentTransactionLimit:0}",
            _ => Customer.InstantPaymentLimit = request.RequestedInstantPaymentTransactionLimit, request.RequestedInstantPaymentTransactionLimit < Customer.InstantPaymentLimit));
    }

    public Task<ModifyInstantPaymentTransactionLimitSignFinishResponse> ModifyInstantPaymentTransactionLimitSignFinish(ModifyInstantPaymentTransactionLimitSignFinishRequest request) =>
        Done(FinishScaSigning<ModifyInstantPaymentTransactionLimitSignFinishResponse>(request.AuthenticationMethod, request.SignFinishRequestParameters));

    /// <summary>Switching instant payments off needs no signature; on does.</summary>
    public Task<ToggleInstantPaymentSignGetConfigResponse> ToggleInstantPaymentSignGetConfig(ToggleInstantPaymentSignGetConfigRequest request) =>
        Done(ScaConfig<ToggleInstantPaymentSignGetConfigResponse>(!request.IsActivated));

    public Task<ToggleInstantPaymentSignStartResponse> ToggleInstantPaymentSignStart(ToggleInstantPaymentSignStartRequest request) =>
        Done(StartScaSigning<ToggleInstantPaymentSignStartResponse>(request.SignStartRequestParameters, request.InstallationFileInfo, $"instant payments {(request.IsActivated ? "on" : "off")}",
            _ => Customer.InstantPaymentEnabled = request.IsActivated, !request.IsActivated));

    public Task<ToggleInstantPaymentSignFinishResponse> ToggleInstantPaymentSignFinish(ToggleInstantPaymentSignFinishRequest request) =>
        Done(FinishScaSigning<ToggleInstantPaymentSignFinishResponse>(request.AuthenticationMethod, request.SignFinishRequestParameters));

    public static List<QuestionModel> QuestionModels(List<AnswerModel> answers) => Questions.Select(q => new QuestionModel
    {
        QuestionId = q.Id, QuestionSetId = 1, Key = q.Id.ToString(), Text = q.Text, ControlType = ControlType.Checkbox, IsRequired = q.Id is 13 or 11,
        Answer = answers.FirstOrDefault(a => a.QuestionId == q.Id),
        Choices = [new QuestionChoiceModel { QuestionId = q.Id, ChoiceId = 1, Text = "Yes", Value = "true", DataTypeId = DataType.Bool }]
    }).ToList();

    private static uint Crc32(byte[] data)
    {
        var crc = 0xFFFFFFFFu;
        foreach (var b in data)
        {
            crc ^= b;
            for (var bit = 0; bit < 8; bit++)
            {
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
        }

        return ~crc;
    }

    /// <summary>A 1×1 PNG of the colour.</summary>
    private static byte[] Avatar(string hex)
    {
        var pixel = new byte[] { 0, Convert.ToByte(hex[1..3], 16), Convert.ToByte(hex[3..5], 16), Convert.ToByte(hex[5..7], 16) };
        var png = new List<byte> { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        void Chunk(string type, byte[] data)
        {
            var typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.AddRange(BitConverter.GetBytes(data.Length).Reverse());
            png.AddRange(typed);
            png.AddRange(BitConverter.GetBytes(Crc32(typed)).Reverse());
        }

        Chunk("IHDR", [0, 0, 0, 1, 0, 0, 0, 1, 8, 2, 0, 0, 0]);
        using var compressed = new MemoryStream();
        using (var zlib = new System.IO.Compression.ZLibStream(compressed, System.IO.Compression.CompressionLevel.Optimal, true))
        {
            zlib.Write(pixel);
        }

        Chunk("IDAT", compressed.ToArray());
        Chunk("IEND", []);
        return png.ToArray();
    }
}

/// <summary>
/// Changing the PIN: the current PIN signs a challenge, then the private key comes back encrypted with the new PIN's
/// key (signed with the same key); the device gets a new installation file with it.
/// </summary>
public class ChangePasswordController(Server server, ServerSession session) : BankController(server, session), IChangePasswordController
{
    public Task<ChangePasswordStartResponse> ChangePasswordStart(ChangePasswordStartRequest request)
    {
        var installation = CheckInstallationFile(request.InstallationFileInfo);
        var challenge = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
        Session.Validated["pin-change"] = (challenge, (string)null);
        // The app signs the change with the key of the installation the start answers with.
        return Done(new ChangePasswordStartResponse { Challenge = challenge, PinInfo = PinInfo(installation), InstallationFileResult = FileResult(installation, withUpdate: false) });
    }

    public Task<ChangePasswordFinishResponse> ChangePasswordFinish(ChangePasswordFinishRequest request)
    {
        var installation = CheckInstallationFile(null);
        if (!Session.Validated.TryGetValue("pin-change", out var state) || state is not (string challenge, null))
        {
            throw new ActionRefusedException("Start the change of PIN first.");
        }

        if (!installation.Verifies(challenge, request.Signature))
        {
            return Done(Wrong<ChangePasswordFinishResponse>(installation));
        }

        var confirmChallenge = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
        Session.Validated["pin-change"] = (challenge, confirmChallenge);
        return Done(new ChangePasswordFinishResponse { Challenge = confirmChallenge, PinInfo = PinInfo(installation), ChooseNewPasswordTxt = "Choose your new PIN." });
    }

    public Task<ChangePasswordConfirmResponse> ChangePasswordConfirm(ChangePasswordConfirmRequest request)
    {
        var installation = CheckInstallationFile(request.InstallationFileInfo);
        if (!Session.Validated.TryGetValue("pin-change", out var state) || state is not (string, string confirmChallenge) || confirmChallenge == null)
        {
            throw new ActionRefusedException("Sign with your current PIN first.");
        }

        if (!installation.Verifies(confirmChallenge, request.Signature))
        {
            return Done(Wrong<ChangePasswordConfirmResponse>(installation));
        }

        Session.Validated.Remove("pin-change");
        installation.EncryptedPrivateKey = $"{request.EncryptedPrivateKey}#{request.Salt}#{request.Iv}";
        var version = int.Parse(installation.FileName[(installation.FileName.LastIndexOf("_v", StringComparison.Ordinal) + 2)..]) + 1;
        installation.FileName = Installation.FileNameOf(installation.Id, version);
        installation.Contents = RandomNumberGenerator.GetBytes(48);
        Console.WriteLine($"[installation] {Customer.Name}: PIN changed, installation file {installation.FileName}");
        return Done(new ChangePasswordConfirmResponse
        {
            InstallationFileResult = FileResult(installation, withUpdate: true),
            Message = Info("Your PIN is changed.")
        });
    }

    /// <summary>The installation's user and key; with the update, the file the app keeps in place of its own.</summary>
    private InstallationFileResult FileResult(Installation installation, bool withUpdate) => new()
    {
        FileName = installation.FileName, Status = InstallationFileStatus.Valid,
        InstallationFileUpdate = withUpdate ? new InstallationFileUpdate { FileName = installation.FileName, Contents = Convert.ToBase64String(installation.Contents) } : null,
        User = new InstallationUser { Id = installation.Id, FirstName = Customer.FirstName, LastName = Customer.LastName, EncryptedPrivateKey = installation.EncryptedPrivateKey, Status = InstallationUserStatus.Actief }
    };

    private T Wrong<T>(Installation installation) where T : new()
    {
        installation.WrongSignatures++;
        var blocked = installation.WrongSignatures >= MaxPinAttempts;
        if (blocked)
        {
            installation.Block();
        }

        var response = new T();
        Set(response, "ResultCode", blocked ? ChangePasswordResult.NoSuccessBlockInstallation : ChangePasswordResult.NoSuccessAllowNewAttempt);
        Set(response, "Message", Error(blocked ? "Wrong too often: this installation is blocked." : "The signature is not right. Try again."));
        Set(response, "PinInfo", PinInfo(installation));
        return response;
    }
}

public class FavoritesController(Server server, ServerSession session) : BankController(server, session), IFavoritesController
{
    public Task<GetAllFavoritesResponse> GetAllFavorites(GetAllFavoritesRequest request) => Done(new GetAllFavoritesResponse
    {
        FavoriteBankAccounts = request.GetFavoriteBankAccounts ? Subscription.FavoriteAccounts.Select(n => Subscription.Accounts.FirstOrDefault(a => a.Is(n))?.Model).Where(m => m != null).ToList() : [],
        FavoriteCards = request.GetFavoriteCards ? Subscription.FavoriteCards.Select(p => Subscription.Cards.FirstOrDefault(c => c.Model.Pan == p)?.Model).Where(m => m != null).ToList() : [],
        FavoriteInvestments = request.GetFavoriteInvestments ? Subscription.FavoriteInvestments.Select(id => Subscription.Investments.FirstOrDefault(i => i.Model.HashedId == id)?.Model).Where(m => m != null).ToList() : [],
        FavoriteInvestmentPortfolios = request.GetFavoriteInvestments ? Subscription.FavoriteInvestments.Select(id => Subscription.Investments.FirstOrDefault(i => i.Model.HashedId == id)?.Portfolio).Where(m => m != null).ToList() : [],
        IsFavoritePaymentCardSelectionEnabled = true
    });

    /// <summary>The new order of the favourites: the same favourites, reordered.</summary>
    public Task<ModifyFavoritesOrderResponse> ModifyFavoritesOrder(ModifyFavoritesOrderRequest request)
    {
        var accounts = (request.BankAccountNumbers ?? []).Select(n => Subscription.FavoriteAccounts.FirstOrDefault(f => Banking.Plain(f) == Banking.Plain(n))).ToList();
        var cards = request.CardPanNumbers ?? [];
        var investments = request.Investments ?? [];
        if (accounts.Any(a => a == null) || accounts.Count != Subscription.FavoriteAccounts.Count || !cards.Order().SequenceEqual(Subscription.FavoriteCards.Order())
            || !investments.Order().SequenceEqual(Subscription.FavoriteInvestments.Order()))
        {
            return Done(new ModifyFavoritesOrderResponse { ResultCode = GeneralResultCode.Error, Message = Error("The favourites changed meanwhile; reload them.") });
        }

        Reorder(Subscription.FavoriteAccounts, accounts);
        Reorder(Subscription.FavoriteCards, cards);
        Reorder(Subscription.FavoriteInvestments, investments);
        return Done(new ModifyFavoritesOrderResponse());
    }

    public Task<AddFavoriteBankAccountResponse> AddFavoriteBankAccount(AddFavoriteBankAccountRequest request) =>
        Done(Add<AddFavoriteBankAccountResponse>(Subscription.FavoriteAccounts, OwnAccount(request.BankAccountNumber).Iban));

    public Task<AddFavoriteCardResponse> AddFavoriteCard(AddFavoriteCardRequest request) =>
        Done(Add<AddFavoriteCardResponse>(Subscription.FavoriteCards, Subscription.Cards.FirstOrDefault(c => c.Model.Pan == request.Pan)?.Model.Pan ?? throw new ActionRefusedException("Unknown card.")));

    public Task<AddFavoriteInvestmentResponse> AddFavoriteInvestment(AddFavoriteInvestmentRequest request) =>
        Done(Add<AddFavoriteInvestmentResponse>(Subscription.FavoriteInvestments, Subscription.Investments.FirstOrDefault(i => i.Model.HashedId == request.HashedId)?.Model.HashedId ?? throw new ActionRefusedException("Unknown investment.")));

    public Task<DeleteFavoriteBankAccountResponse> DeleteFavoriteBankAccount(DeleteFavoriteBankAccountRequest request) =>
        Done(Remove<DeleteFavoriteBankAccountResponse>(Subscription.FavoriteAccounts, f => Banking.Plain(f) == Banking.Plain(request.BankAccountNumber)));

    public Task<DeleteFavoriteCardResponse> DeleteFavoriteCard(DeleteFavoriteCardRequest request) =>
        Done(Remove<DeleteFavoriteCardResponse>(Subscription.FavoriteCards, f => f == request.Pan));

    public Task<DeleteFavoriteInvestmentResponse> DeleteFavoriteInvestment(DeleteFavoriteInvestmentRequest request) =>
        Done(Remove<DeleteFavoriteInvestmentResponse>(Subscription.FavoriteInvestments, f => f == request.HashedId));

    /// <summary>The card paid with by default (an active debit card of the subscription).</summary>
    public Task<SetFavoritePaymentCardResponse> SetFavoritePaymentCard(SetFavoritePaymentCardRequest request)
    {
        var card = Subscription.Cards.FirstOrDefault(c => c.Model.HashedId == request.HashedId && c.Model.IsActive);
        if (card == null)
        {
            return Done(new SetFavoritePaymentCardResponse { ResultCode = GeneralResultCode.Error, Message = Error("Only an active card of yours can be the payment card.") });
        }

        Subscription.FavoritePaymentCard = card.Model.HashedId;
        return Done(new SetFavoritePaymentCardResponse());
    }

    public Task<DeleteFavoritePaymentCardResponse> DeleteFavoritePaymentCard(DeleteFavoritePaymentCardRequest request)
    {
        Subscription.FavoritePaymentCard = null;
        return Done(new DeleteFavoritePaymentCardResponse());
    }

    private T Add<T>(List<string> favorites, string value) where T : new()
    {
        if (!favorites.Contains(value))
        {
            favorites.Add(value);
            Console.WriteLine($"[favourite] {Subscription.Name}: {value} added");
        }

        return new T();
    }

    private static T Remove<T>(List<string> favorites, Predicate<string> which) where T : new()
    {
        var response = new T();
        if (favorites.RemoveAll(which) == 0)
        {
            Set(response, "ResultCode", GeneralResultCode.Error);
            Set(response, "Message", Error("This is no favourite."));
        }

        return response;
    }

    private static void Reorder(List<string> favorites, List<string> order)
    {
        favorites.Clear();
        favorites.AddRange(order);
    }
}

/// <summary>Investments: the portfolios with their securities accounts and holdings, valued at the last prices.</summary>
public class InvestmentsController(Server server, ServerSession session) : BankController(server, session), IInvestmentsController
{
    public Task<GetInvestmentsOverviewResponse> GetInvestmentsOverview(GetInvestmentsOverviewRequest request) =>
        Done(new GetInvestmentsOverviewResponse { Investments = Subscription.Investments.Select(i => Valued(i).Model).ToList(), IsSrd2SettingEnabled = true, IsSrd2SettingVisible = true });

    public Task<GetInvestmentDetailResponse> GetInvestmentDetail(GetInvestmentDetailRequest request)
    {
        var investment = Subscription.Investments.FirstOrDefault(i => i.Model.HashedId == request.InvestmentHashedId
                                                                      || request.BankAccountNumber != null && i.Model.BankAccounts.Any(a => Banking.Plain(a.BankAccountNumber) == Banking.Plain(request.BankAccountNumber)));
        return Done(investment == null
            ? new GetInvestmentDetailResponse { ResultCode = GeneralResultCode.Error, Message = Error("Unknown investment.") }
            : new GetInvestmentDetailResponse { Investment = Valued(investment).Model });
    }

    public Task<GetInvestmentBankAccountDetailResponse> GetInvestmentBankAccountDetail(GetInvestmentBankAccountDetailRequest request)
    {
        var account = Subscription.Investments.Select(Valued).SelectMany(i => i.Model.BankAccounts).FirstOrDefault(a => Banking.Plain(a.BankAccountNumber) == Banking.Plain(request.BankAccountNumber));
        return Done(account == null
            ? new GetInvestmentBankAccountDetailResponse { ResultCode = GeneralResultCode.Error, Message = Error("This is no securities account of yours.") }
            : new GetInvestmentBankAccountDetailResponse { InvestmentBankAccount = account });
    }

    public Task<GetPortfoliosOverviewResponse> GetPortfoliosOverview(GetPortfoliosOverviewRequest request) => Done(new GetPortfoliosOverviewResponse
    {
        Portfolios = Subscription.Investments.Select(i => Valued(i).Portfolio).ToList(), IsSrd2SettingEnabled = true, IsSrd2SettingVisible = true, IsInvestAtSelvezoEnabled = true,
        IsPerformanceInPercentage = Customer.PortfolioInPercentage, IsHistoricPerformance = Customer.PortfolioHistoric, PortfolioItemType = Customer.PortfolioItemType
    });

    public Task<GetDeepLinkBeleggenAtSelvezoResponse> GetDeepLinkBeleggenAtSelvezo(GetDeepLinkBeleggenAtSelvezoRequest request) => Done(new GetDeepLinkBeleggenAtSelvezoResponse
    {
        StoreLinkBeleggenAtSelvezo = "market://details?id=be.galvelio.invest",
        DeepLinkBeleggenAtSelvezo = $"galvelio-invest://portfolio?number={Uri.EscapeDataString(request.InvestmentNumber ?? "")}&account={Uri.EscapeDataString(request.BankAccountNumber ?? "")}"
    });

    public Task<GetInvestmentBankAccountBalanceResponse> GetInvestmentBankAccountBalance(GetInvestmentBankAccountBalanceRequest request)
    {
        var wanted = (request.BankAccountNumbers ?? []).Select(Banking.Plain).ToHashSet();
        return Done(new GetInvestmentBankAccountBalanceResponse
        {
            InvestmentBankAccounts = Subscription.Investments.Select(Valued).SelectMany(i => i.Model.BankAccounts).Where(a => wanted.Count == 0 || wanted.Contains(Banking.Plain(a.BankAccountNumber))).ToList()
        });
    }

    public Task<ModifyInvestmentSrdMessagesPreferenceResponse> ModifyInvestmentSrdMessagesPreference(ModifyInvestmentSrdMessagesPreferenceRequest request)
    {
        var investment = Subscription.Investments.FirstOrDefault(i => i.Model.HashedId == request.HashedId) ?? throw new ActionRefusedException("Unknown investment.");
        investment.Model.IsSrd2MessageEnabled = investment.Portfolio.IsSrd2MessageEnabled = request.IsSrd2MessageEnabled;
        return Done(new ModifyInvestmentSrdMessagesPreferenceResponse());
    }

    public Task<ModifyPortfolioPreferencesResponse> ModifyPortfolioPreferences(ModifyPortfolioPreferencesRequest request)
    {
        Customer.PortfolioInPercentage = request.IsPortfolioPerformanceInPercentage;
        Customer.PortfolioHistoric = request.IsPortfolioPerformanceHistoric;
        Customer.PortfolioItemType = request.PortfolioItemType;
        return Done(new ModifyPortfolioPreferencesResponse());
    }

    /// <summary>The portfolio valued now: holdings at their price plus the cash on the securities account.</summary>
    private Investment Valued(Investment investment)
    {
        foreach (var account in investment.Model.BankAccounts)
        {
            var cash = Bank.FindAccount(account.BankAccountNumber)?.Model.Balance ?? 0;
            account.Balance = account.Holdings.Sum(h => h.Value) + cash;
            account.ValuationDate = DateTime.Today;
        }

        investment.Model.Balance = investment.Portfolio.Balance = investment.Model.BankAccounts.Sum(a => a.Balance);
        investment.Model.ValuationDate = investment.Portfolio.ValuationDate = DateTime.Today;
        return investment;
    }
}
