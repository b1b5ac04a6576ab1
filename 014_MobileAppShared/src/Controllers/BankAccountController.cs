/*
 * Exposes bank account operations on the client by implementing IBankAccountController as a thin
 * forwarding layer. Each method passes the inherited PostAsync a lambda that selects the matching
 * interface member, together with the caller's request. It then returns that task unchanged. The
 * class keeps no state of its own, so calls do not depend on each other.
 */
using System.Threading.Tasks;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Requests;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Responses;
using DrameLix.Communication;
using DrameLix.Controller;

namespace MobileApp.Shared.Controllers
{
    /// <summary>
    /// With no access modifier the class is internal, and the interface it implements is also the
    /// base's type argument.
    /// </summary>
    class BankAccountController : ClientControllerBase<IBankAccountController>, IBankAccountController
    {
        /// <summary>
        /// The web API client goes straight to the base class, and this class keeps no copy.
        /// </summary>
        public BankAccountController(IWebApiClient webApiClient) : base(webApiClient)
        {
        }

        public Task<GetBankAccountsResponse> GetBankAccounts(GetBankAccountsRequest request)
        {
            // The lambda names the interface member, and the type arguments give the request and
            // response types for that call.
            return PostAsync<GetBankAccountsRequest, GetBankAccountsResponse>(x => x.GetBankAccounts, request);
        }

        public Task<GetBankAccountDetailsResponse> GetBankAccountDetails(GetBankAccountDetailsRequest request)
        {
            return PostAsync<GetBankAccountDetailsRequest, GetBankAccountDetailsResponse>(x => x.GetBankAccountDetails, request);
        }

        public Task<ModifyBankAccountUserDescriptionResponse> ModifyBankAccountUserDescription(ModifyBankAccountUserDescriptionRequest request)
        {
            return PostAsync<ModifyBankAccountUserDescriptionRequest, ModifyBankAccountUserDescriptionResponse>(x => x.ModifyBankAccountUserDescription, request);
        }

        public Task<GetFiscalInfoResponse> GetFiscalCeilingInfo(GetFiscalInfoRequest request)
        {
            return PostAsync<GetFiscalInfoRequest, GetFiscalInfoResponse>(x => x.GetFiscalCeilingInfo, request);
        }

        public Task<RaiseFiscalCeilingSignStartResponse> RaiseFiscalCeilingSignStart(RaiseFiscalCeilingSignStartRequest request)
        {
            // The start and finish signing steps are separate calls here, with nothing kept
            // between them, so this class does not enforce their order.
            return PostAsync<RaiseFiscalCeilingSignStartRequest, RaiseFiscalCeilingSignStartResponse>(x => x.RaiseFiscalCeilingSignStart, request);
        }

        public Task<RaiseFiscalCeilingSignFinishResponse> RaiseFiscalCeilingSignFinish(RaiseFiscalCeilingSignFinishRequest request)
        {
            return PostAsync<RaiseFiscalCeilingSignFinishRequest, RaiseFiscalCeilingSignFinishResponse>(x => x.RaiseFiscalCeilingSignFinish, request);
        }
    }
}
