/*
 * Implements the user account client interface by forwarding each of its five operations to the
 * base class's PostAsync, passing the caller's request and a selector for the matching interface
 * member, and keeps no state of its own beyond what the base holds.
 */
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Interfaces;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Requests;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Responses;

namespace MobileApp.Shared.Controllers;

internal class UserAccountController : ClientControllerBase<IUserAccountController>, IUserAccountController
{

    /// <summary>
    /// The web API client goes to the base class, through which every call below is made.
    /// </summary>
    public UserAccountController(IWebApiClient webApiClient) : base(webApiClient)
    {
    }

    public Task<GetOverviewItemsToSignResponse> GetOverviewItemsToSign(GetOverviewItemsToSignRequest request)
    {
        // The selector names the interface member itself rather than a string, so renaming that
        // member in IUserAccountController changes what is passed here as well.
        return PostAsync<GetOverviewItemsToSignRequest, GetOverviewItemsToSignResponse>(x => x.GetOverviewItemsToSign, request);
    }

    public Task<GetUserAccountsResponse> GetUserAccounts(GetUserAccountsRequest request)
    {
        return PostAsync<GetUserAccountsRequest, GetUserAccountsResponse>(x => x.GetUserAccounts, request);
    }

    public Task<ChangeUserAccountResponse> ChangeUserAccount(ChangeUserAccountRequest request)
    {
        return PostAsync<ChangeUserAccountRequest, ChangeUserAccountResponse>(x => x.ChangeUserAccount, request);
    }

    public Task<GetOverviewBadgesResponse> GetOverviewBadges(GetOverviewBadgesRequest request)
    {
        return PostAsync<GetOverviewBadgesRequest, GetOverviewBadgesResponse>(x => x.GetOverviewBadges, request);
    }

    public Task<GetOverviewProductsResponse> GetOverviewProducts(GetOverviewProductsRequest request)
    {
        // Same pattern as above; the generic arguments fix the request and response types for the
        // base call.
        return PostAsync<GetOverviewProductsRequest, GetOverviewProductsResponse>(x => x.GetOverviewProducts, request);
    }
}
