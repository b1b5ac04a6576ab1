/*
 * Client-side implementation of the bank account creation contract, in which every method hands
 * its request to the base class's PostAsync together with a lambda that selects the interface
 * member of the same name. The class keeps no state of its own and no method calls another, so any
 * order between these operations is up to the callers.
 */
using System.Threading.Tasks;
using System.Net.Http;
using DrameLix.Controller;
using DrameLix.Communication;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Requests;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Responses;

namespace MobileApp.Shared.Controllers;

/// <summary>
/// The base class is closed over the same interface this class implements, which is what lets each
/// lambda below name a member of IBankAccountCreationController.
/// </summary>
internal class BankAccountCreationController : ClientControllerBase<IBankAccountCreationController>, IBankAccountCreationController
{
    #region Public Constructors
    /// <summary>
    /// The web API client is only handed to the base constructor; this class stores no reference to
    /// it.
    /// </summary>
    public BankAccountCreationController(IWebApiClient webApiClient)
        : base(webApiClient)
    {
    }
    #endregion

    #region Implementation IBankAccountCreationController
    public Task<GetBankAccountCreationOverviewResponse> GetBankAccountCreationOverview(GetBankAccountCreationOverviewRequest request)
    {
        // The lambda selects the method group rather than calling it, and the task from PostAsync
        // is returned as is, without awaiting.
        return PostAsync<GetBankAccountCreationOverviewRequest, GetBankAccountCreationOverviewResponse>(x => x.GetBankAccountCreationOverview, request);
    }

    public Task<GetAllowedBankAccountTypesResponse> GetAllowedBankAccountTypes(GetAllowedBankAccountTypesRequest request)
    {
        return PostAsync<GetAllowedBankAccountTypesRequest, GetAllowedBankAccountTypesResponse>(x => x.GetAllowedBankAccountTypes, request);
    }

    public Task<GetBankAccountCarouselConfigResponse> GetBankAccountCarouselConfig(GetBankAccountCarouselConfigRequest request)
    {
        return PostAsync<GetBankAccountCarouselConfigRequest, GetBankAccountCarouselConfigResponse>(x => x.GetBankAccountCarouselConfig, request);
    }

    public Task<GetBankAccountConditionsResponse> GetBankAccountConditions(GetBankAccountConditionsRequest request)
    {
        return PostAsync<GetBankAccountConditionsRequest, GetBankAccountConditionsResponse>(x => x.GetBankAccountConditions, request);
    }

    public Task<GetBankAccountConditionPdfResponse> GetBankAccountConditionPdf(GetBankAccountConditionPdfRequest request)
    {
        return PostAsync<GetBankAccountConditionPdfRequest, GetBankAccountConditionPdfResponse>(x => x.GetBankAccountConditionPdf, request);
    }

    public Task<CancelBankAccountResponse> CancelBankAccount(CancelBankAccountRequest request)
    {
        return PostAsync<CancelBankAccountRequest, CancelBankAccountResponse>(x => x.CancelBankAccount, request);
    }

    public Task<CreateBankAccountSignStartResponse> CreateBankAccountSignStart(CreateBankAccountSignStartRequest request)
    {
        // The two type arguments are always this method's own request and response types, which
        // keeps each call in step with its interface signature.
        return PostAsync<CreateBankAccountSignStartRequest, CreateBankAccountSignStartResponse>(x => x.CreateBankAccountSignStart, request);
    }

    public Task<CreateBankAccountSignFinishResponse> CreateBankAccountSignFinish(CreateBankAccountSignFinishRequest request)
    {
        // Same pattern as the start step; this method does not check that the start step ran
        // first.
        return PostAsync<CreateBankAccountSignFinishRequest, CreateBankAccountSignFinishResponse>(x => x.CreateBankAccountSignFinish, request);
    }
    #endregion
}
