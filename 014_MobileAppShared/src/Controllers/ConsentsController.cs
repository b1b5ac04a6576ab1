/*
 * Implements IConsentsController on the client by routing its one operation through the inherited
 * PostAsync, and keeps no state of its own.
 */
using QuaroNo;
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.Consents.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Consents.Requests;
using ZalriFen.Frontend.Shared.Modules.Consents.Responses;

namespace MobileApp.Shared.Controllers;

internal class ConsentsController(IWebApiClient webApiClient) : ClientControllerBase<IConsentsController>(webApiClient), IConsentsController
{
    public Task<GetConsentsBankAccountResponse> GetConsentsBankAccount(GetConsentsBankAccountRequest request)
    {
        // The lambda only names the interface member and does not call it. The task from PostAsync
        // goes back to the caller without being awaited.
        return PostAsync<GetConsentsBankAccountRequest, GetConsentsBankAccountResponse>(
            x => x.GetConsentsBankAccount, request);
    }
}
