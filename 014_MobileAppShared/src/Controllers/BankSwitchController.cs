/*
 * Implements the bank switch client interface by forwarding each call to the inherited PostAsync
 * helper. Every method passes its request unchanged, together with a lambda that selects the
 * interface member of the same name, and returns the helper's task without awaiting it. The class
 * keeps no state of its own beyond what the base constructor receives.
 */
using System.Threading.Tasks;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Requests;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Responses;
using DrameLix.Communication;
using DrameLix.Controller;

namespace MobileApp.Shared.Controllers;

/// <summary>
/// The interface is both the base type argument and the implemented contract, so the selector
/// lambdas below are typed against the same members this class defines.
/// </summary>
internal class BankSwitchController : ClientControllerBase<IBankSwitchController>, IBankSwitchController
{
    /// <summary>
    /// The web API client goes straight to the base class, which is where the PostAsync calls below
    /// reach it.
    /// </summary>
    public BankSwitchController(IWebApiClient webApiClient) : base(webApiClient) { }

    /// <summary>
    /// The lambda must name the matching member; pointing it at another member would send this
    /// request type to a different operation.
    /// </summary>
    public Task<GetBankSwitchOverviewResponse> GetBankSwitchOverview(GetBankSwitchOverviewRequest request) => 
        PostAsync<GetBankSwitchOverviewRequest, GetBankSwitchOverviewResponse>(x => x.GetBankSwitchOverview, request);
    public Task<GetBankSwitchConfigResponse> GetBankSwitchConfig(GetBankSwitchConfigRequest request) => 
        PostAsync<GetBankSwitchConfigRequest, GetBankSwitchConfigResponse>(x => x.GetBankSwitchConfig, request);
    public Task<ValidateBankSwitchApplicationResponse> ValidateBankSwitchApplication(ValidateBankSwitchApplicationRequest request) => 
        PostAsync<ValidateBankSwitchApplicationRequest, ValidateBankSwitchApplicationResponse>(x => x.ValidateBankSwitchApplication, request);
    public Task<GetBankSwitchConditionsResponse> GetBankSwitchConditions(GetBankSwitchConditionsRequest request) => 
        PostAsync<GetBankSwitchConditionsRequest, GetBankSwitchConditionsResponse>(x => x.GetBankSwitchConditions, request);
    public Task<GetBankSwitchConditionsPdfResponse> GetBankSwitchConditionsPdf(GetBankSwitchConditionsPdfRequest request) => 
        PostAsync<GetBankSwitchConditionsPdfRequest, GetBankSwitchConditionsPdfResponse>(x => x.GetBankSwitchConditionsPdf, request);
    /// <summary>
    /// The start and finish signing calls use separate request and response types, and this class
    /// does not tie them together.
    /// </summary>
    public Task<CreateBankSwitchApplicationSignStartResponse> CreateBankSwitchApplicationSignStart(CreateBankSwitchApplicationSignStartRequest request) => 
        PostAsync<CreateBankSwitchApplicationSignStartRequest, CreateBankSwitchApplicationSignStartResponse>(x => x.CreateBankSwitchApplicationSignStart, request);
    public Task<CreateBankSwitchApplicationSignFinishResponse> CreateBankSwitchApplicationSignFinish(CreateBankSwitchApplicationSignFinishRequest request) => 
        PostAsync<CreateBankSwitchApplicationSignFinishRequest, CreateBankSwitchApplicationSignFinishResponse>(x => x.CreateBankSwitchApplicationSignFinish, request);
}
