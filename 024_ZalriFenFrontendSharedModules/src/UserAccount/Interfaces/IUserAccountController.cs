/*
 * Declares the asynchronous operations a user-account controller offers on top of IController,
 * each taking one request object and returning a task of the matching response. These cover
 * listing accounts, switching between them, and reading overview data. GetOverviewItemsToSign is
 * marked obsolete and names GetOverviewBadges as its replacement.
 */
using System;
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Requests;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Responses;

namespace ZalriFen.Frontend.Shared.Modules.UserAccount.Interfaces
{
    //------------------------------------------------------------------------
    // INTERFACE IUserAccountController
    //------------------------------------------------------------------------
    public interface IUserAccountController : IController
    {
        /// <summary>
        /// GetOverviewItemsToSign
        /// </summary>
        [Obsolete("use GetOverviewBadges")]
        Task<GetOverviewItemsToSignResponse> GetOverviewItemsToSign(GetOverviewItemsToSignRequest request);
        /// <summary>
        /// GetUserAccounts
        /// </summary>
        Task<GetUserAccountsResponse> GetUserAccounts(GetUserAccountsRequest request);
        /// <summary>
        /// ChangeUserAccount
        /// </summary>
        Task<ChangeUserAccountResponse> ChangeUserAccount(ChangeUserAccountRequest request);
        /// <summary>
        /// Replacement that the Obsolete attribute on GetOverviewItemsToSign points callers to.
        /// </summary>
        Task<GetOverviewBadgesResponse> GetOverviewBadges(GetOverviewBadgesRequest request);
        /// <summary>
        /// Returns overview products for the request given; it has no doc comment, unlike the older
        /// members.
        /// </summary>
        Task<GetOverviewProductsResponse> GetOverviewProducts(GetOverviewProductsRequest request);
    }
}
