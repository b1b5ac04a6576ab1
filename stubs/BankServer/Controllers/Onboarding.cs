// Stands in for the bank's mobile server: becoming a customer with itsme, opening an account (with the customer's
// KYC answers), switching from another bank, and third parties' (PSD2) access with its consents.
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Requests;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Responses;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Enums;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Models;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Requests;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Responses;
using ZalriFen.Frontend.Shared.Modules.Consents.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Consents.Models;
using ZalriFen.Frontend.Shared.Modules.Consents.Requests;
using ZalriFen.Frontend.Shared.Modules.Consents.Responses;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Models;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Requests;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.XS2A.Enums;
using ZalriFen.Frontend.Shared.Modules.XS2A.Interfaces;
using ZalriFen.Frontend.Shared.Modules.XS2A.Models;
using ZalriFen.Frontend.Shared.Modules.XS2A.Requests;
using ZalriFen.Frontend.Shared.Modules.XS2A.Responses;

namespace BankServer.Controllers;

/// <summary>
/// Becoming a customer: itsme identifies the person (adult, living in Belgium, not yet a customer), the prospect
/// gives contact data, office and preferences; the bank then makes the customer with a checking account and sends
/// the activation letter. Also the KYC questions of a customer opening an account.
/// </summary>
public class OnBoardingController(Server server, ServerSession session) : BankController(server, session), IOnBoardingController
{
    public Task<StartOnBoardingResponse> StartOnBoarding(StartOnBoardingRequest request) => Done(new StartOnBoardingResponse());

    public Task<EndOnBoardingResponse> EndOnBoarding(EndOnBoardingRequest request)
    {
        Session.Validated.Remove("itsme");
        return Done(new EndOnBoardingResponse());
    }

    public Task<GetOnboardingConfigResponse> GetOnboardingConfig(GetOnboardingConfigRequest request) => Done(new GetOnboardingConfigResponse
    {
        Countries = LoginPkiController.Countries.Select(c => new CountryInfoModel { Iso = c.Iso, Name = c.Name }).ToList(),
        CommunicationPreferencesQuestions = SettingsController.QuestionModels([]), UrlInternalRevenueService = "https://www.irs.gov", UrlPrivacyPolicy = "https://bank.example/privacy",
        UrlGeneralRules = "https://bank.example/regulations", UrlGeneralRulesPdf = "https://bank.example/regulations.pdf", UrlItsMeSupport = "https://itsme.example/support",
        UrlItsMeRegistration = "https://itsme.example/register", UrlItsMeUpdate = "https://itsme.example/update", UrlSEPA = "https://bank.example/sepa"
    });

    public Task<CreateItsMeSessionResponse> CreateItsMeSession(CreateItsMeSessionRequest request)
    {
        var itsme = Bank.NewItsmeRequest("become a customer", "onboarding", "IdentificationMobile");
        return Done(new CreateItsMeSessionResponse { Url = itsme.Url, ReferenceId = itsme.Reference, UrlRedirectSelvezo = "https://connect.bank.example/itsme" });
    }

    public Task<GetItsMeUserInfoResponse> GetItsMeUserInfo(GetItsMeUserInfoRequest request)
    {
        if (!Bank.Itsme.TryGetValue(request.ItsMeReferenceId ?? "", out var itsme) || itsme.Refused)
        {
            return Done(new GetItsMeUserInfoResponse { ResultCode = GetItsMeUserInfoResultCode.ItsmeCancelled, Message = Error("itsme did not identify you.") });
        }

        var identity = itsme.Confirmed ? Bank.ItsmeIdentities.FirstOrDefault(i => i.NationalNumber == itsme.NationalNumber) : null;
        var result = identity == null ? GetItsMeUserInfoResultCode.ItsmeFailure
            : identity.BirthDate > DateTime.Today.AddYears(-18) ? GetItsMeUserInfoResultCode.OnboardingRefusedUserIsNotAdult
            : identity.Nationality != "BE" ? GetItsMeUserInfoResultCode.OnboardingRefusedUserIsNotBelgian
            : !int.TryParse(identity.Address?.PostalCode, out var zip) || zip is < 1000 or > 9999 ? GetItsMeUserInfoResultCode.OnboardingRefusedUserHasNoBelgianDomicile
            : Bank.Customers.Any(c => c.NationalNumber == identity.NationalNumber) ? GetItsMeUserInfoResultCode.UserIsAlreadyClientCanRegister
            : GetItsMeUserInfoResultCode.Success;
        if (result == GetItsMeUserInfoResultCode.Success)
        {
            Session.Validated["itsme"] = identity;
        }

        return Done(new GetItsMeUserInfoResponse
        {
            ResultCode = result, ItsMeUserInfoModel = result is GetItsMeUserInfoResultCode.Success or GetItsMeUserInfoResultCode.UserIsAlreadyClientCanRegister ? identity : null,
            Message = result == GetItsMeUserInfoResultCode.Success ? null : Error(result switch
            {
                GetItsMeUserInfoResultCode.OnboardingRefusedUserIsNotAdult => "You must be 18 to become a customer in the app.",
                GetItsMeUserInfoResultCode.OnboardingRefusedUserHasNoBelgianDomicile => "You must live in Belgium to become a customer in the app.",
                GetItsMeUserInfoResultCode.UserIsAlreadyClientCanRegister => "You are a customer already: enrol this device instead.",
                _ => "itsme did not identify you."
            })
        });
    }

    public Task<CreateProspectResponse> CreateProspect(CreateProspectRequest request)
    {
        if (!Session.Validated.TryGetValue("itsme", out var value) || value is not ItsMeUserInfoModel identity)
        {
            return Done(new CreateProspectResponse { ResultCode = CreateProspectResultCode.ErrorValidation, Message = Error("Identify yourself with itsme first.") });
        }

        var problem = !System.Text.RegularExpressions.Regex.IsMatch(request.Email ?? "", @"^[^@\s]+@[^@\s]+\.[^@\s]+$") ? "Enter a valid e-mail address."
            : !System.Text.RegularExpressions.Regex.IsMatch(request.Gsm ?? "", @"^\+?[0-9 /.-]{8,20}$") ? "Enter a valid mobile number."
            : Bank.Offices.All(o => o.HashedId != request.SelvezoOfficeHashedId) ? "Choose an office."
            : null;
        if (problem != null)
        {
            return Done(new CreateProspectResponse { ResultCode = CreateProspectResultCode.ErrorValidation, Message = Error(problem) });
        }

        var prospect = new Prospect { Identity = identity, Email = request.Email, Gsm = request.Gsm, OfficeId = request.SelvezoOfficeHashedId, Answers = request.CommunicationPreferencesAnswers ?? [] };
        Bank.Prospects.Add(prospect);
        Session.Validated.Remove("itsme");
        return Done(new CreateProspectResponse { HashedId = prospect.Id });
    }

    /// <summary>The bank makes the customer on the next question after the prospect was created.</summary>
    public Task<GetProspectStatusResponse> GetProspectStatus(GetProspectStatusRequest request)
    {
        var prospect = Bank.Prospects.FirstOrDefault(p => p.Id == request.HashedId);
        if (prospect == null)
        {
            return Done(new GetProspectStatusResponse { ResultCode = GetProspectResultCode.ErrorUnknown, Message = Error("Unknown prospect.") });
        }

        if (prospect.Subscription == null && prospect.Polls++ > 0)
        {
            prospect.Subscription = Bank.MakeCustomer(prospect);
        }

        return Done(prospect.Subscription == null
            ? new GetProspectStatusResponse { ResultCode = GetProspectResultCode.ProspectCreationInProgress, ContinuePolling = true, PolingIntervalInMs = 1000 }
            : new GetProspectStatusResponse { ResultCode = GetProspectResultCode.ProspectCreationSuccess });
    }

    public Task<GetKycConfigResponse> GetKycConfig(GetKycConfigRequest request) => Done(new GetKycConfigResponse
    {
        Occupations = Kyc.Occupations.Cast<IOccupation>().ToList(), Sectors = Kyc.Sectors.Cast<IOccupationSector>().ToList(), FreeProfessions = Kyc.FreeProfessions.Cast<IOccupationFreeProfession>().ToList(),
        IncomeSources = Kyc.IncomeSources.Cast<IIncomeSource>().ToList(), IncomeScopes = Kyc.IncomeScopes.Cast<IIncomeScope>().ToList(), ExpectedActivities = Kyc.Activities.Cast<IExpectedActivity>().ToList()
    });

    /// <summary>The customer's answers: each one chosen must be one offered, with what the occupation requires.</summary>
    public Task<SetKycConfigResponse> SetKycConfig(SetKycConfigRequest request)
    {
        var occupation = Kyc.Occupations.FirstOrDefault(o => o.HashedId == request.HashedIdOccupation);
        var problem = occupation == null ? "Choose your occupation."
            : occupation.IsSectorRequired && Kyc.Sectors.All(s => s.HashedId != request.HashedIdSector) ? "Choose the sector you work in."
            : occupation.IsFreeProfessionRequired && Kyc.FreeProfessions.All(f => f.HashedId != request.HashedIdFreeProfession) ? "Choose your profession."
            : occupation.IsCompanyNumberRequired && !System.Text.RegularExpressions.Regex.IsMatch(request.CompanyNumber ?? "", @"^[01]\d{3}\.?\d{3}\.?\d{3}$") ? "Enter your company number."
            : (request.HashedIdsIncomeSources ?? []).Count == 0 || request.HashedIdsIncomeSources.Any(id => Kyc.IncomeSources.All(s => s.HashedId != id)) ? "Choose where your income comes from."
            : Kyc.IncomeScopes.All(s => s.HashedId != request.HashedIdIncomeScope) ? "Choose the size of your income."
            : (request.HashedIdsExpectedActivities ?? []).Count == 0 || request.HashedIdsExpectedActivities.Any(id => Kyc.Activities.All(a => a.HashedId != id)) ? "Choose how you will use your accounts."
            : null;
        if (problem != null)
        {
            return Done(new SetKycConfigResponse { ResultCode = SetKycConfigResultCode.ErrorValidation, Message = Error(problem) });
        }

        Customer.KycDone = true;
        var id = Bank.NewId();
        Session.Validated[id] = "kyc";
        return Done(new SetKycConfigResponse { HashedId = id });
    }

    public Task<GetKycConfigStatusResponse> GetKycConfigStatus(GetKycConfigStatusRequest request) => Done(Session.Validated.ContainsKey(request.HashedId ?? "")
        ? new GetKycConfigStatusResponse { ResultCode = GetKycConfigStatusResultCode.SetKycConfigSuccess }
        : new GetKycConfigStatusResponse { ResultCode = GetKycConfigStatusResultCode.ErrorUnknown, Message = Error("Unknown answers.") });
}

/// <summary>The KYC questions' choices.</summary>
public static class Kyc
{
    public static readonly OccupationModel[] Occupations =
    [
        new() { HashedId = "employee", Description = "Employee", IsSectorRequired = true }, new() { HashedId = "self-employed", Description = "Self-employed", IsSectorRequired = true, IsCompanyNumberRequired = true },
        new() { HashedId = "liberal", Description = "Liberal profession", IsFreeProfessionRequired = true, IsCompanyNumberRequired = true }, new() { HashedId = "student", Description = "Student" },
        new() { HashedId = "retired", Description = "Retired" }
    ];

    public static readonly OccupationSectorModel[] Sectors = [new() { HashedId = "retail", Description = "Retail" }, new() { HashedId = "it", Description = "IT" }, new() { HashedId = "care", Description = "Health care" }];
    public static readonly OccupationFreeProfessionModel[] FreeProfessions = [new() { HashedId = "doctor", Description = "Doctor" }, new() { HashedId = "lawyer", Description = "Lawyer" }];
    public static readonly IncomeSourceModel[] IncomeSources = [new() { HashedId = "salary", Description = "Salary" }, new() { HashedId = "pension", Description = "Pension" }, new() { HashedId = "business", Description = "Business income" }];
    public static readonly IncomeScopeModel[] IncomeScopes = [new() { HashedId = "low", Description = "Up to 2 000 EUR a month" }, new() { HashedId = "mid", Description = "2 000 to 5 000 EUR a month" }, new() { HashedId = "high", Description = "More than 5 000 EUR a month" }];
    public static readonly ExpectedActivityModel[] Activities = [new() { HashedId = "daily", Description = "Daily payments" }, new() { HashedId = "saving", Description = "Saving" }, new() { HashedId = "abroad", Description = "Payments abroad", Explanation = "Payments outside the euro area" }];
}

/// <summary>Opening an account: the types the customer may open, their conditions, and the signed request that opens it at once.</summary>
public class BankAccountCreationController(Server server, ServerSession session) : BankController(server, session), IBankAccountCreationController
{
    public static readonly (BankAccountCreationType Type, BankAccountCategory Category, int Code, string Name, string Info)[] Types =
    [
        (BankAccountCreationType.AanvraagGirorekeningOp1Persoon, BankAccountCategory.Checking, 1, "Zichtrekening", "A checking account with a debit card"),
        (BankAccountCreationType.AanvraagESpaarrekeningOp1Persoon, BankAccountCategory.Saving, 21, "E-spaarrekening", "A savings account managed online"),
        (BankAccountCreationType.AanvraagRitmeSpaarrekeningOp1Persoon, BankAccountCategory.Saving, 22, "Ritmespaarrekening", "Save a fixed amount every month"),
        (BankAccountCreationType.AanvraagEffectenRekeningOp1Persoon, BankAccountCategory.Investment, 40, "Effectenrekening", "An account for your securities")
    ];

    public Task<GetBankAccountCreationOverviewResponse> GetBankAccountCreationOverview(GetBankAccountCreationOverviewRequest request) =>
        Done(new GetBankAccountCreationOverviewResponse { BankAccountCreationOverview = Subscription.AccountCreations });

    public Task<GetAllowedBankAccountTypesResponse> GetAllowedBankAccountTypes(GetAllowedBankAccountTypesRequest request) => Done(new GetAllowedBankAccountTypesResponse
    {
        AllowedTypes = Subscription.Type == UserAccountType.Private
            ? Types.Select(t => new AllowedTypeModel { Type = t.Type, TypeInfo = t.Name, Info = t.Info, ExtendedInfo = t.Info, RegulationsInfo = "The general regulations apply." }).ToList()
            : []
    });

    public Task<GetBankAccountCarouselConfigResponse> GetBankAccountCarouselConfig(GetBankAccountCarouselConfigRequest request) => Done(new GetBankAccountCarouselConfigResponse
    {
        BankaccountCreationInfos = Types.Where(t => (request.SupportedBankAccountTypes ?? []).Contains(t.Type) && (request.Categories == null || request.Categories.Contains(t.Category)))
            .Select((t, i) => new BankAccountCreationInfo { Name = t.Name, Type = t.Type, Category = t.Category, ShortInfo = t.Info, LongInfo = t.Info, SequenceNumber = i, UniqueSellingPoints = [t.Info], IsCardApplicationAllowed = t.Category == BankAccountCategory.Checking })
            .ToList(),
        IsKycRequired = !Customer.KycDone
    });

    public Task<GetBankAccountConditionsResponse> GetBankAccountConditions(GetBankAccountConditionsRequest request)
    {
        var type = Type(request.Type);
        return Done(new GetBankAccountConditionsResponse
        {
            Conditions = [new ConditionModel { HashedId = $"{type.Type}-rules", Description = $"Regulations of the {type.Name}", IsRequired = true, MimeType = "application/pdf", FileSize = 2048 },
                          new ConditionModel { HashedId = $"{type.Type}-rates", Description = $"Rates of the {type.Name}", IsRequired = false, MimeType = "application/pdf", FileSize = 1024 }]
        });
    }

    public Task<GetBankAccountConditionPdfResponse> GetBankAccountConditionPdf(GetBankAccountConditionPdfRequest request) =>
        Done(new GetBankAccountConditionPdfResponse { PdfFileName = request.Condition?.HashedId + ".pdf", PdfByteArray = Bank.Pdf(request.Condition?.Description ?? "Conditions") });

    public Task<CancelBankAccountResponse> CancelBankAccount(CancelBankAccountRequest request)
    {
        var creation = Subscription.AccountCreations.FirstOrDefault(c => c.HashedId == request.HashedId);
        if (creation?.IsCancelable != true)
        {
            return Done(new CancelBankAccountResponse { ResultCode = GeneralResultCode.Error, Message = Error("This request can no longer be cancelled.") });
        }

        creation.Status = BankAccountCreationStatus.Canceled;
        creation.IsCancelable = false;
        return Done(new CancelBankAccountResponse());
    }

    public Task<CreateBankAccountSignStartResponse> CreateBankAccountSignStart(CreateBankAccountSignStartRequest request)
    {
        var type = Type(request.Type);
        if (!Customer.KycDone)
        {
            return Done(new CreateBankAccountSignStartResponse { ResultCode = AuthenticationVerifyAction.Cancelled, Message = Error("Answer the questions about your income and activities first.") });
        }

        return Done(StartSigning<CreateBankAccountSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"open a {type.Name}", response =>
        {
            var rights = type.Category switch { BankAccountCategory.Checking => Bank.CheckingRights, BankAccountCategory.Saving => Bank.SavingRights, _ => [ZalriFen.Frontend.Shared.Modules.BankAccount.Enums.BankAccountAccessRight.BankAccountOverview] };
            var account = Bank.OpenAccount(Subscription, type.Category, type.Code, type.Name, 0, rights);
            var creation = new BankAccountCreationModel
            {
                HashedId = Bank.NewId(), RequestDate = DateTime.Now, Type = type.Type, TypeInfo = type.Name, BankAccountName = type.Name, BankAccountNumber = account.Iban,
                Status = BankAccountCreationStatus.Accepted, StatusInfo = "Opened"
            };
            Subscription.AccountCreations.Add(creation);
            var finish = (CreateBankAccountSignFinishResponse)response;
            finish.HashedId = creation.HashedId;
            finish.CreatedBankAccount = account.Model;
            finish.CreatedBankAccountStatus = BankAccountCreationStatus.Accepted;
            finish.BankAccountsPerCategory = Subscription.Accounts.GroupBy(a => a.Model.Category).ToDictionary(g => g.Key, g => g.Count());
            Console.WriteLine($"[account] {Customer.Name}: {type.Name} {Banking.Format(account.Iban)} opened");
        }));
    }

    public Task<CreateBankAccountSignFinishResponse> CreateBankAccountSignFinish(CreateBankAccountSignFinishRequest request) =>
        Done(FinishSigning<CreateBankAccountSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    private static (BankAccountCreationType Type, BankAccountCategory Category, int Code, string Name, string Info) Type(BankAccountCreationType type) =>
        Types.FirstOrDefault(t => t.Type == type) is { Name: not null } found ? found : throw new ActionRefusedException("This kind of account cannot be opened in the app.");
}

/// <summary>Switching from another bank: the application is checked, signed, and submitted to the other bank.</summary>
public class BankSwitchController(Server server, ServerSession session) : BankController(server, session), IBankSwitchController
{
    public Task<GetBankSwitchOverviewResponse> GetBankSwitchOverview(GetBankSwitchOverviewRequest request) => Done(new GetBankSwitchOverviewResponse { BankSwitchOverview = Subscription.BankSwitches });

    public Task<GetBankSwitchConfigResponse> GetBankSwitchConfig(GetBankSwitchConfigRequest request)
    {
        var dates = Enumerable.Range(7, 84).Select(d => DateTime.Today.AddDays(d)).Where(d => d.DayOfWeek is not (DayOfWeek.Saturday or DayOfWeek.Sunday)).ToList();
        return Done(new GetBankSwitchConfigResponse { IsBankSwitchEnabledForUser = true, PreferredBankSwitchDateMin = dates[0], PreferredBankSwitchDateMax = dates[^1], PreferredBankSwitchDateEnabledDates = dates });
    }

    public Task<ValidateBankSwitchApplicationResponse> ValidateBankSwitchApplication(ValidateBankSwitchApplicationRequest request)
    {
        var application = request.BankSwitchApplication;
        var own = Subscription.Accounts.FirstOrDefault(a => a.Is(application?.SelvezoBankAccountNumber));
        var date = application?.PreferredTransferDate.Date ?? default;
        var problem = own == null || !own.Model.AccessRights.Contains(ZalriFen.Frontend.Shared.Modules.BankAccount.Enums.BankAccountAccessRight.BankSwitchToPermitted) ? "Choose one of your accounts to switch to."
            : (application.BankSwitchAccountType == BankSwitchAccountType.Checking) != (own.Model.Category == BankAccountCategory.Checking) ? "The other account must be of the same kind as yours."
            : !Banking.IsValidIban(application.OtherBankAccountNumber) || !Banking.Plain(application.OtherBankAccountNumber).StartsWith("BE") ? "The other account must be a Belgian IBAN."
            : Bank.FindAccount(application.OtherBankAccountNumber) != null ? "The other account is one of this bank."
            : string.IsNullOrWhiteSpace(application.OtherBankAccountHolderFirstName) || string.IsNullOrWhiteSpace(application.OtherBankAccountHolderLastName) ? "Enter the other account's holder."
            : date < DateTime.Today.AddDays(7) || date > DateTime.Today.AddDays(90) || date.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday ? "Choose a working day between a week and three months from now."
            : null;
        if (problem != null)
        {
            return Done(new ValidateBankSwitchApplicationResponse { ResultCode = GeneralResultCode.Error, Message = Error(problem) });
        }

        var id = Bank.NewId();
        Session.Validated[id] = application;
        return Done(new ValidateBankSwitchApplicationResponse { ValidationId = id });
    }

    public Task<GetBankSwitchConditionsResponse> GetBankSwitchConditions(GetBankSwitchConditionsRequest request) => Done(new GetBankSwitchConditionsResponse
    {
        Conditions = [new BankSwitchConditionModel { HashedId = $"switch-{request.BankSwitchAccountType}", Description = $"Bank switch of a {request.BankSwitchAccountType} account", IsRequired = true, MimeType = "application/pdf", FileSize = 2048 }]
    });

    public Task<GetBankSwitchConditionsPdfResponse> GetBankSwitchConditionsPdf(GetBankSwitchConditionsPdfRequest request)
    {
        var pdf = Bank.Pdf("Conditions of the bank switch service " + request.HashedId);
        return Done(new GetBankSwitchConditionsPdfResponse { ByteArray = pdf, FileName = request.HashedId + ".pdf", MimeType = "application/pdf", FileSize = pdf.Length });
    }

    public Task<CreateBankSwitchApplicationSignStartResponse> CreateBankSwitchApplicationSignStart(CreateBankSwitchApplicationSignStartRequest request)
    {
        if (request.ValidationId == null || !Session.Validated.TryGetValue(request.ValidationId, out var value) || value is not BankSwitchApplicationModel application)
        {
            return Done(new CreateBankSwitchApplicationSignStartResponse { ResultCode = AuthenticationVerifyAction.Cancelled, Message = Error("Check the application first.") });
        }

        return Done(StartSigning<CreateBankSwitchApplicationSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"bank switch from {Banking.Format(application.OtherBankAccountNumber)}", _ =>
        {
            Session.Validated.Remove(request.ValidationId);
            Subscription.BankSwitches.Add(new BankSwitchOverviewModel
            {
                BankSwitchAccountType = application.BankSwitchAccountType, BankSwitchStatus = BankSwitchStatus.Submitted, SelvezoBankAccount = OwnAccount(application.SelvezoBankAccountNumber).Model,
                OtherBankAccountNumber = Banking.Plain(application.OtherBankAccountNumber), OtherBankAccountHolders = [new BankSwitchAccountHolderModel { FirstName = application.OtherBankAccountHolderFirstName, LastName = application.OtherBankAccountHolderLastName }],
                OtherBankCloseAccount = application.OtherBankCloseAccount, TakeOverPaymentOrders = application.TakeOverPaymentOrders, InformCreditorsDirectDebit = application.InformCreditorsDirectDebit,
                InformPayersIncomingRecurringTransfers = application.InformPayersIncomingRecurringTransfers, PreferredTransferDate = application.PreferredTransferDate.Date
            });
            Console.WriteLine($"[bank switch] {Customer.Name}: switch from {Banking.Format(application.OtherBankAccountNumber)} submitted for {application.PreferredTransferDate:d}");
        }));
    }

    public Task<CreateBankSwitchApplicationSignFinishResponse> CreateBankSwitchApplicationSignFinish(CreateBankSwitchApplicationSignFinishRequest request) =>
        Done(FinishSigning<CreateBankSwitchApplicationSignFinishResponse>(request.Signature, request.AuthenticationMethod));
}

/// <summary>
/// A third party's request (PSD2): the customer sees which accounts it wants to read (AIS) or which payment it wants
/// to make (PIS) and signs the consent (a payment is then booked), or cancels; the third party gets its redirect.
/// </summary>
public class XS2AController(Server server, ServerSession session) : BankController(server, session), IXS2AController
{
    public Task<GetConsentInfoResponse> GetConsentInfo(GetConsentInfoRequest request)
    {
        var consent = Find(request.XS2AIdentifier);
        return Done(new GetConsentInfoResponse { ConsentId = consent.Id, ConsentType = consent.Type });
    }

    public Task<GetAisInfoResponse> GetAisInfo(GetAisInfoRequest request)
    {
        var consent = Subscription.Consents.FirstOrDefault(c => c.Id == request.ConsentId && c.Type == ConsentType.Ais) ?? throw new ActionRefusedException("Unknown account information request.");
        return Done(new GetAisInfoResponse
        {
            ThirdPartyProviderName = consent.Provider,
            Accounts = consent.Accounts.Select(OwnAccount).Select(a => new XS2AAccountModel
            {
                BankAccountNumber = a.Iban, BankAccountTypeDescription = a.Model.TypeDescription, Name = a.Model.NameHolder, ConsentAccountType = ConsentAccountType.Transactions, ConsentAccountTypeDescription = "Balance and movements"
            }).ToList()
        });
    }

    public Task<GetPisInfoResponse> GetPisInfo(GetPisInfoRequest request)
    {
        var consent = Subscription.Consents.FirstOrDefault(c => c.Id == request.ConsentId && c.Type == ConsentType.Pis) ?? throw new ActionRefusedException("Unknown payment request.");
        return Done(new GetPisInfoResponse { ThirdPartyProviderName = consent.Provider, Payments = [consent.Payment] });
    }

    public Task<AisSignStartResponse> AisSignStart(AisSignStartRequest request)
    {
        var consent = Open(request.XS2AIdentifier, ConsentType.Ais);
        return Done(StartSigning<AisSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"{consent.Provider} may read {consent.Accounts.Count} accounts", response =>
        {
            consent.Granted = true;
            Console.WriteLine($"[tpp] {consent.Provider}: account information consent granted by {Customer.Name}");
            ((AisSignFinishResponse)response).RedirectDbpFullRedirectUri = Redirect(consent, "granted");
        }));
    }

    public Task<AisSignFinishResponse> AisSignFinish(AisSignFinishRequest request) => Done(FinishSigning<AisSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    public Task<PisSignStartResponse> PisSignStart(PisSignStartRequest request)
    {
        var consent = Open(request.XS2AIdentifier, ConsentType.Pis);
        var payment = consent.Payment;
        return Done(StartSigning<PisSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"{payment.InstructedAmount:0.00} EUR to {payment.CreditorName} for {consent.Provider}", response =>
        {
            Bank.UseDailyLimit(Customer, payment.InstructedAmount);
            Bank.Book(OwnAccount(payment.DebtorBankAccountNumber), payment.CreditorBankAccountNumber, payment.CreditorName, payment.InstructedAmount, payment.Statement);
            consent.Granted = true;
            Console.WriteLine($"[tpp] {consent.Provider}: payment consent granted by {Customer.Name}");
            ((PisSignFinishResponse)response).RedirectDbpFullRedirectUri = Redirect(consent, "paid");
        }));
    }

    public Task<PisSignFinishResponse> PisSignFinish(PisSignFinishRequest request) => Done(FinishSigning<PisSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    public Task<CancelAuthenticationResponse> CancelAuthentication(CancelAuthenticationRequest request)
    {
        var consent = Find(request.XS2AIdentifier);
        consent.Cancelled = !consent.Granted;
        return Done(new CancelAuthenticationResponse { RedirectDbpFullRedirectUri = Redirect(consent, consent.Granted ? "granted" : "cancelled") });
    }

    private Consent Find(string identifier) => Subscription.Consents.FirstOrDefault(c => c.Identifier == identifier) ?? throw new ActionRefusedException("This request is not for this subscription.");

    private Consent Open(string identifier, ConsentType type)
    {
        var consent = Find(identifier);
        return consent.Type == type && !consent.Granted && !consent.Cancelled ? consent : throw new ActionRefusedException("This request was handled already.");
    }

    private static string Redirect(Consent consent, string status) => $"https://tpp.example/{Uri.EscapeDataString(consent.Provider)}/callback?id={consent.Identifier}&status={status}";
}

public class ConsentsController(Server server, ServerSession session) : BankController(server, session), IConsentsController
{
    /// <summary>The third parties that may read the account (consents last 180 days).</summary>
    public Task<GetConsentsBankAccountResponse> GetConsentsBankAccount(GetConsentsBankAccountRequest request)
    {
        var account = OwnAccount(request.BankAccountNumber);
        return Done(new GetConsentsBankAccountResponse
        {
            UrlMoreInfoBankAccount = "https://bank.example/psd2", UrlMoreInfoConsent = "https://bank.example/psd2/consents",
            Consents = Subscription.Consents.Where(c => c.Type == ConsentType.Ais && c.Granted && c.Accounts.Contains(account.Iban)).Select(c => new ConsentInfoModel
            {
                Name = c.Provider, CreationDate = c.Created,
                ConsentInfoSections =
                [
                    new ConsentInfoSectionModel { Title = "Balance", HasConsent = true, DateConsentStart = c.Created, DateConsentEnd = c.Created.AddDays(180), DateLastUpdated = c.Created },
                    new ConsentInfoSectionModel { Title = "Movements", HasConsent = true, DateConsentStart = c.Created, DateConsentEnd = c.Created.AddDays(180), DateLastUpdated = c.Created }
                ]
            }).ToList()
        });
    }
}
