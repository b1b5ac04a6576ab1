/*
 * Implements the investments interface on the client by handing every call to the inherited
 * PostAsync, along with a lambda that names the matching IInvestmentsController member and the
 * caller's request. No method here inspects, changes or checks its request or response. The
 * returned task is whatever PostAsync produces, so errors show up there.
 */
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.Investments.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Investments.Request;
using ZalriFen.Frontend.Shared.Modules.Investments.Response;

namespace MobileApp.Shared.Controllers;

/// <summary>
/// The class is both the type argument of its base and an implementer of that interface, so each
/// lambda below selects a member of the interface this class implements.
/// </summary>
internal class InvestmentsController : ClientControllerBase<IInvestmentsController>, IInvestmentsController
{
    /// <summary>
    /// The client goes straight to the base and is not stored here, so every call depends on
    /// whatever the base keeps.
    /// </summary>
    public InvestmentsController(IWebApiClient webApiClient) : base(webApiClient)
    {
    }

    public Task<GetInvestmentsOverviewResponse> GetInvestmentsOverview(GetInvestmentsOverviewRequest request)
    {
        // The lambda names a method group without calling it, so renaming the interface member
        // breaks this line at compile time.
        return PostAsync<GetInvestmentsOverviewRequest, GetInvestmentsOverviewResponse>(x => x.GetInvestmentsOverview, request);
    }

    public Task<GetInvestmentDetailResponse> GetInvestmentDetail(GetInvestmentDetailRequest request)
    {
        return PostAsync<GetInvestmentDetailRequest, GetInvestmentDetailResponse>(x => x.GetInvestmentDetail, request);
    }

    public Task<GetInvestmentBankAccountDetailResponse> GetInvestmentBankAccountDetail(GetInvestmentBankAccountDetailRequest request)
    {
        return PostAsync<GetInvestmentBankAccountDetailRequest, GetInvestmentBankAccountDetailResponse>(x => x.GetInvestmentBankAccountDetail, request);
    }

    public Task<GetPortfoliosOverviewResponse> GetPortfoliosOverview(GetPortfoliosOverviewRequest request)
    {
        return PostAsync<GetPortfoliosOverviewRequest, GetPortfoliosOverviewResponse>(x => x.GetPortfoliosOverview, request);
    }

    public Task<GetDeepLinkBeleggenAtSelvezoResponse> GetDeepLinkBeleggenAtSelvezo(GetDeepLinkBeleggenAtSelvezoRequest request)
    {
        return PostAsync<GetDeepLinkBeleggenAtSelvezoRequest, GetDeepLinkBeleggenAtSelvezoResponse>(x => x.GetDeepLinkBeleggenAtSelvezo, request);
    }

    public Task<GetInvestmentBankAccountBalanceResponse> GetInvestmentBankAccountBalance(GetInvestmentBankAccountBalanceRequest request)
    {
        return PostAsync<GetInvestmentBankAccountBalanceRequest, GetInvestmentBankAccountBalanceResponse>(x => x.GetInvestmentBankAccountBalance, request);
    }

    public Task<ModifyInvestmentSrdMessagesPreferenceResponse> ModifyInvestmentSrdMessagesPreference(ModifyInvestmentSrdMessagesPreferenceRequest request)
    {
        return PostAsync<ModifyInvestmentSrdMessagesPreferenceRequest, ModifyInvestmentSrdMessagesPreferenceResponse>(x => x.ModifyInvestmentSrdMessagesPreference, request);
    }

    public Task<ModifyPortfolioPreferencesResponse> ModifyPortfolioPreferences(ModifyPortfolioPreferencesRequest request)
    {
        // Both type arguments are written out on each call; when adding a member, keep them in
        // step with the member the lambda selects.
        return PostAsync<ModifyPortfolioPreferencesRequest, ModifyPortfolioPreferencesResponse>(x => x.ModifyPortfolioPreferences, request);
    }
}
