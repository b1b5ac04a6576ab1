/*
 * Implements IContactController on the client. Each of its three operations hands its request
 * object to the inherited PostAsync, together with a lambda that selects the matching interface
 * member, and returns that task unchanged. The primary-constructor client goes only to the base
 * class, so this class keeps no field for it.
 */
using QuaroNo;
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.Contact.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Contact.Requests;
using ZalriFen.Frontend.Shared.Modules.Contact.Responses;

namespace MobileApp.Shared.Controllers;

internal class ContactController(IWebApiClient webApiClient) : ClientControllerBase<IContactController>(webApiClient), IContactController
{
    public Task<GetSelvezoUrlsResponse> GetSelvezoUrls(GetSelvezoUrlsRequest request)
    {
        return PostAsync<GetSelvezoUrlsRequest, GetSelvezoUrlsResponse>(
            x => x.GetSelvezoUrls, request);
    }

    public Task<GetAllOfficesResponse> GetAllOffices(GetAllOfficesRequest request)
    {
        return PostAsync<GetAllOfficesRequest, GetAllOfficesResponse>(
            x => x.GetAllOffices, request);
    }

    public Task<GetOfficesUserAccountResponse> GetOfficesUserAccount(GetOfficesUserAccountRequest request)
    {
        return PostAsync<GetOfficesUserAccountRequest, GetOfficesUserAccountResponse>(
            x => x.GetOfficesUserAccount, request);
    }
}
