/*
 * Onboarding settings: a country list with ISO2 codes, URLs for the tax office, the privacy
 * policy, the general rules as a page and as a PDF, identity-app support, registration and update,
 * and SEPA, plus the communication-preference questions.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Models;
using ZalriFen.Frontend.Shared.Modules.Settings.Models;
using System.Collections.Generic;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses
{
    public class GetOnboardingConfigResponse : ResponseWithMessageBase<GeneralResultCode>
    {
        public List<CountryInfoModel> Countries { get; set; }

        public string UrlInternalRevenueService { get; set; }
        public string UrlPrivacyPolicy { get; set; }
        public string UrlGeneralRules { get; set; }
        public string UrlGeneralRulesPdf { get; set; }
        public string UrlItsMeSupport { get; set; }
        public string UrlItsMeRegistration { get; set; }
        public string UrlItsMeUpdate { get; set; }
        public string UrlSEPA { get; set; }

        public List<QuestionModel> CommunicationPreferencesQuestions;
    }
}
