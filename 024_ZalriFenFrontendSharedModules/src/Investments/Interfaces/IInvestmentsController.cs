/*
 * Declares the asynchronous investments contract, extending IController. Every member takes one
 * request and returns a Task of its own response. The members cover overview and detail reads for
 * investments, their bank accounts and portfolios, a balance read and a deep link request. Two
 * Modify members update SRD message and portfolio preferences.
 */
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Investments.Request;
using ZalriFen.Frontend.Shared.Modules.Investments.Response;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Interfaces
{
    public interface IInvestmentsController : IController
    {
        Task<GetInvestmentsOverviewResponse>         GetInvestmentsOverview(GetInvestmentsOverviewRequest request);
        Task<GetInvestmentDetailResponse>            GetInvestmentDetail(GetInvestmentDetailRequest request);
        Task<GetInvestmentBankAccountDetailResponse> GetInvestmentBankAccountDetail(GetInvestmentBankAccountDetailRequest request);
        Task<GetPortfoliosOverviewResponse>          GetPortfoliosOverview(GetPortfoliosOverviewRequest request);
        Task<GetDeepLinkBeleggenAtSelvezoResponse>       GetDeepLinkBeleggenAtSelvezo(GetDeepLinkBeleggenAtSelvezoRequest request);
        Task<GetInvestmentBankAccountBalanceResponse> GetInvestmentBankAccountBalance(GetInvestmentBankAccountBalanceRequest request);
        /// <summary>
        /// These two Modify members take preference requests, while every member above them is a
        /// Get.
        /// </summary>
        Task<ModifyInvestmentSrdMessagesPreferenceResponse> ModifyInvestmentSrdMessagesPreference(ModifyInvestmentSrdMessagesPreferenceRequest request);
        Task<ModifyPortfolioPreferencesResponse> ModifyPortfolioPreferences(ModifyPortfolioPreferencesRequest request);
    }
}
