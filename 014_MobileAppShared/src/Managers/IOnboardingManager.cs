/*
 * Holds onboarding state: intent and user info data, personal details, two legal representatives,
 * an office, security and confirmation codes, a picture as bytes, an address, and contact,
 * interest and progress flags. ContinueAfterItsme takes intent data and returns synchronously.
 * GetItsmeData wraps its response in a ControllerResult, and GetLinks returns the onboarding
 * config response.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Onboarding;
using MobileApp.Shared.Models.Startup;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Models;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses;

namespace MobileApp.Shared.Managers;

public interface IOnboardingManager
    : IManager
{
    bool IsFetchingItsmeData { get; set; }
    ItsMeIntentDataModel ItsmeIntentData { get; set; }
    Personal Personal { get; set; }
    Representative LegalRepresentative1 { get; set; }
    Representative LegalRepresentative2 { get; set; }
    OfficeInfoModel Office { get; set; }
    bool IsBiometricsEnabled { get; set; }
    string SecurityCode { get; set; }
    string ConfirmationCode { get; set; }
    /// <summary>
    /// Get-only, so callers can read the progress ceiling but cannot change it.
    /// </summary>
    int MaxProgress { get; }

    ItsMeUserInfoModel ItsmeData { get; set; }
    byte[] Picture { get; set; }
    string Address { get; set; }
    /// <summary>
    /// Nullable, so besides true and false it can hold no answer at all.
    /// </summary>
    bool? HasDefaultCommunication { get; set; }
    bool CanContactOnline { get; set; }
    bool CanContactViaEmail { get; set; }
    bool IsInterestedInDailyBanking { get; set; }
    bool IsInterestedInCredit { get; set; }
    bool IsInterestedInSavingsAndInvestments { get; set; }
    bool IsInterestedInInsurance { get; set; }
    bool IsInterestedInNonProductRelatedCommunication { get; set; }
    bool IsInterestedInPersonalizedInfo { get; set; }
    bool HasAcceptedAccessibilityRisks { get; set; }
    bool IsCreatingProspect { get; set; }

    Task<GetOnboardingConfigResponse> GetLinks();
    void ContinueAfterItsme(ItsMeIntentDataModel itsmeIntentData);

    Task<ControllerResult<GetItsMeUserInfoResponse>> GetItsmeData();
}
