/*
 * Wraps the onboarding and settings controllers for becoming a customer. The onboarding
 * configuration and the KYC configuration are each fetched on first use and kept in a field. A
 * failed fetch leaves the field null, so the next call asks again, and callers get empty lists
 * instead of null. ClearKycConfig forces a fresh KYC configuration, while the onboarding
 * configuration stays for the service's lifetime. Prospect creation and KYC saving map their own
 * result codes to Success or Error, and the status calls return the controller's responses
 * unchanged.
 */
using MobileApp.Shared.Models.Accounts.Creation;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Models;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Requests;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses;
using ZalriFen.Frontend.Shared.Modules.Settings.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Settings.Models;
using ZalriFen.Frontend.Shared.Modules.Settings.Requests.Communication;

namespace MobileApp.Shared.Services;

/// <summary>
/// Becoming a customer (onboarding) and the know-your-customer questions: the configuration
/// (countries, links; kept once fetched), the prospect and its status, and the KYC answers.
/// </summary>
public class OnboardingService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IOnBoardingController onBoardingController, ISettingsController settingsController)
    : BaseService(platform, logHandler, installationProcessor, securityApi), IOnboardingService
{
    /// <summary>
    /// Set only after a successful fetch; null means not fetched yet or the last fetch failed.
    /// </summary>
    private GetOnboardingConfigResponse _onboardingConfig;
    private GetKycConfigResponse _kycConfig;

    public async Task<bool> StartOnboarding()
    {
        // A null response or any code other than Success gives false.
        return (await onBoardingController.StartOnBoarding(new StartOnBoardingRequest()))?.ResultCode == GeneralResultCode.Success;
    }

    public async Task<bool> EndOnboarding()
    {
        return (await onBoardingController.EndOnBoarding(new EndOnBoardingRequest()))?.ResultCode == GeneralResultCode.Success;
    }

    public void ClearKycConfig()
    {
        _kycConfig = null;
    }

    public async Task<IEnumerable<CountryInfoModel>> GetCountries()
    {
        // A null config and a null country list both give an empty sequence.
        return (await GetOnboardingLinks())?.Countries ?? [];
    }

    public async Task<GetOnboardingConfigResponse> GetOnboardingLinks()
    {
        if (_onboardingConfig == null)
        {
            var response = await onBoardingController.GetOnboardingConfig(new GetOnboardingConfigRequest());
            _onboardingConfig = response?.ResultCode == GeneralResultCode.Success ? response : null;
        }

        return _onboardingConfig;
    }

    public async Task<List<QuestionModel>> GetCommunicationPreferencesQuestions()
    {
        var response = await settingsController.GetCommunicationPreferences(new GetCommunicationPreferencesRequest());
        // Failure and a missing question list both give an empty list rather than null.
        return response?.ResultCode == GeneralResultCode.Success ? response.Questions ?? [] : [];
    }

    public async Task<ControllerResult<CreateProspectResponse>> CreateProspect(string itsmeReferenceId, string email, string phone, string countryOfBirth, string officeHashedId, List<AnswerModel> communicationPreferencesAnswers)
    {
        // The phone number goes into the Gsm field and the office id into SelvezoOfficeHashedId,
        // and the answers list is passed as given.
        var response = await onBoardingController.CreateProspect(new CreateProspectRequest
        {
            ItsmeReferenceId = itsmeReferenceId,
            Email = email,
            Gsm = phone,
            CountryOfBirth = countryOfBirth,
            SelvezoOfficeHashedId = officeHashedId,
            CommunicationPreferencesAnswers = communicationPreferencesAnswers
        });

        // Only CreateProspectResultCode.Success counts as success; other codes and a null response
        // become Error.
        return CreateControllerResult(response, response?.Message, response?.ResultCode == CreateProspectResultCode.Success ? GeneralResultCode.Success : GeneralResultCode.Error);
    }

    public Task<GetProspectStatusResponse> GetProspectStatus(string hashedId)
    {
        // Returned as is, null included, so the caller reads the status code itself.
        return onBoardingController.GetProspectStatus(new GetProspectStatusRequest { HashedId = hashedId });
    }

    /// <summary>
    /// All six KYC getters read the one cached configuration, so they cost at most one call while
    /// the cache holds. A missing list or configuration gives an empty list.
    /// </summary>
    public async Task<List<IOccupation>> GetOccupations() => (await GetKycConfig())?.Occupations ?? [];

    public async Task<List<IOccupationSector>> GetSectors() => (await GetKycConfig())?.Sectors ?? [];

    public async Task<List<IOccupationFreeProfession>> GetFreeProfessions() => (await GetKycConfig())?.FreeProfessions ?? [];

    public async Task<List<IIncomeSource>> GetIncomeSources() => (await GetKycConfig())?.IncomeSources ?? [];

    public async Task<List<IIncomeScope>> GetIncomeScopes() => (await GetKycConfig())?.IncomeScopes ?? [];

    public async Task<List<IExpectedActivity>> GetExpectedActivities() => (await GetKycConfig())?.ExpectedActivities ?? [];

    /// <summary>
    /// Sends the answers by the hashed ids of the chosen items; the secondary profession only when
    /// the user has one.
    /// </summary>
    public async Task<ControllerResult<SetKycConfigResponse>> SaveKyc(KYC kyc)
    {
        // Each chosen item is cast to its concrete model to read HashedId, and an item of another
        // type, or none, sends null. The secondary profession's company number and sector are sent
        // only when HasSecondaryProfession is true, so values left from an earlier choice are
        // dropped. The list answers keep only items of the model types; for example, three chosen
        // income sources, one of another IIncomeSource type, send two ids.
        var response = await onBoardingController.SetKycConfig(new SetKycConfigRequest
        {
            HashedIdOccupation = (kyc.Occupation as OccupationModel)?.HashedId,
            HashedIdSector = (kyc.Sector as OccupationSectorModel)?.HashedId,
            HashedIdFreeProfession = (kyc.FreeProfession as OccupationFreeProfessionModel)?.HashedId,
            CompanyNumber = kyc.CompanyNumber,
            CompanyNumberSecondaryProfession = kyc.HasSecondaryProfession ? kyc.SecondaryProfessionCompanyNumber : null,
            HashedIdSectorSecondaryProfession = kyc.HasSecondaryProfession ? (kyc.SecondaryProfessionSector as OccupationSectorModel)?.HashedId : null,
            HashedIdsIncomeSources = kyc.IncomeSources.OfType<IncomeSourceModel>().Select(source => source.HashedId).ToList(),
            HashedIdIncomeScope = (kyc.IncomeScope as IncomeScopeModel)?.HashedId,
            HashedIdsExpectedActivities = kyc.ExpectedActivities.OfType<ExpectedActivityModel>().Select(activity => activity.HashedId).ToList()
        });

        // Only SetKycConfigResultCode.Success counts as success; other codes and a null response
        // become Error.
        return CreateControllerResult(response, response?.Message, response?.ResultCode == SetKycConfigResultCode.Success ? GeneralResultCode.Success : GeneralResultCode.Error);
    }

    public Task<GetKycConfigStatusResponse> GetKycStatus(string hashedId)
    {
        // Returned unchanged, like GetProspectStatus.
        return onBoardingController.GetKycConfigStatus(new GetKycConfigStatusRequest { HashedId = hashedId });
    }

    private async Task<GetKycConfigResponse> GetKycConfig()
    {
        if (_kycConfig == null)
        {
            var response = await onBoardingController.GetKycConfig(new GetKycConfigRequest());
            // Only a Success response is kept; otherwise the field stays null and null is
            // returned.
            _kycConfig = response?.ResultCode == GeneralResultCode.Success ? response : null;
        }

        return _kycConfig;
    }
}
