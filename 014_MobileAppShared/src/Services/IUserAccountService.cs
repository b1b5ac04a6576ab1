/*
 * Declares the asynchronous user account operations: listing accounts for selection, changing
 * account by its number with a bool result, and fetching overview badges and products wrapped in
 * ControllerResult.
 */
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Models;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Responses;

namespace MobileApp.Shared.Services;

public interface IUserAccountService
{
    Task<IEnumerable<UserAccountSelectionModel>> GetUserAccounts();
    Task<bool> ChangeUserAccount(string userAccountNumber);
    Task<ControllerResult<GetOverviewBadgesResponse>> GetOverviewBadges();
    Task<ControllerResult<GetOverviewProductsResponse>> GetOverviewProducts();
}
