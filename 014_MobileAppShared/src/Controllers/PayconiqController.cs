/*
 * Client-side implementation of the Payconiq controller interface. Each method hands its request
 * object to the inherited PostAsync, along with a lambda that selects the same-named interface
 * member, and returns that call's task unchanged. The only dependency is the IWebApiClient passed
 * to the base constructor.
 */
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.Payconiq.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Payconiq.Requests;
using ZalriFen.Frontend.Shared.Modules.Payconiq.Responses;

namespace MobileApp.Shared.Controllers;

class PayconiqController : ClientControllerBase<IPayconiqController>, IPayconiqController
{
    /// <summary>
    /// The client goes straight to the base class, and this class keeps no fields of its own.
    /// </summary>
    public PayconiqController(IWebApiClient webApiClient)
        : base(webApiClient)
    {
    }

    /// <summary>
    /// The explicit generic arguments pair each request type with its response type.
    /// </summary>
    public Task<GetPayconiqEnrollmentBankAccountsResponse> GetPayconiqEnrollmentBankAccounts(GetPayconiqEnrollmentBankAccountsRequest request) => PostAsync<GetPayconiqEnrollmentBankAccountsRequest, GetPayconiqEnrollmentBankAccountsResponse>(x => x.GetPayconiqEnrollmentBankAccounts, request);

    public Task<GetPayconiqKycInfoResponse> GetPayconiqKycInfo(GetPayconiqKycInfoRequest request) => PostAsync<GetPayconiqKycInfoRequest, GetPayconiqKycInfoResponse>(x => x.GetPayconiqKycInfo, request);

    /// <summary>
    /// Sign start and sign finish are separate calls, and nothing here checks that start runs
    /// before finish.
    /// </summary>
    public Task<PayconiqEnrollmentSignStartResponse> PayconiqEnrollmentSignStart(PayconiqEnrollmentSignStartRequest request) => PostAsync<PayconiqEnrollmentSignStartRequest, PayconiqEnrollmentSignStartResponse>(x => x.PayconiqEnrollmentSignStart, request);

    public Task<PayconiqEnrollmentSignFinishResponse> PayconiqEnrollmentSignFinish(PayconiqEnrollmentSignFinishRequest request) => PostAsync<PayconiqEnrollmentSignFinishRequest, PayconiqEnrollmentSignFinishResponse>(x => x.PayconiqEnrollmentSignFinish, request);
}
