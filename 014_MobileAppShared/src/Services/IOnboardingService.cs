/*
 * Declares the onboarding flow for new customers. Start and end calls bracket it, reference lists
 * such as countries, occupations, sectors, income sources and scopes and expected activities feed
 * the forms, and CreateProspect submits identity reference, contact details, country of birth,
 * office and communication-preference answers. Prospect and KYC status are queried afterwards by
 * hashed id.
 */
using MobileApp.Shared.Models.Accounts.Creation;
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Models;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses;
using ZalriFen.Frontend.Shared.Modules.Settings.Models;

namespace MobileApp.Shared.Services;

public interface IOnboardingService
{
    Task<bool> StartOnboarding();
    Task<bool> EndOnboarding();
    void ClearKycConfig();
    Task<IEnumerable<CountryInfoModel>> GetCountries();
    Task<GetOnboardingConfigResponse> GetOnboardingLinks();
    Task<List<QuestionModel>> GetCommunicationPreferencesQuestions();
    /// <summary>
    /// This and SaveKyc are the only members that wrap their response in a ControllerResult; the
    /// other calls return bare values.
    /// </summary>
    Task<ControllerResult<CreateProspectResponse>> CreateProspect(string itsmeReferenceId, string email, string phone, string countryOfBirth, string officeHashedId, List<AnswerModel> communicationPreferencesAnswers);
    Task<GetProspectStatusResponse> GetProspectStatus(string hashedId);

    /// <summary>
    /// The reference lists are typed by onboarding interfaces, so callers see only the interface
    /// members and not a concrete model.
    /// </summary>
    Task<List<IOccupation>> GetOccupations();
    Task<List<IOccupationSector>> GetSectors();
    Task<List<IOccupationFreeProfession>> GetFreeProfessions();
    Task<List<IIncomeSource>> GetIncomeSources();
    Task<List<IIncomeScope>> GetIncomeScopes();
    Task<List<IExpectedActivity>> GetExpectedActivities();

    Task<ControllerResult<SetKycConfigResponse>> SaveKyc(KYC kyc);
    Task<GetKycConfigStatusResponse> GetKycStatus(string hashedId);
}
