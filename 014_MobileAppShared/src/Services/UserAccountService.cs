/*
 * Fronts the user account controller for listing the user's accounts, switching the active
 * account, and loading overview badges and products. Switching first cancels every in-flight web
 * API request while the session subscription flag is set, then clears the flag before sending the
 * change request. Only a successful switch writes the account's flags into preferences. Badge and
 * product calls return controller responses wrapped by the base class's CreateControllerResult.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DrameLix;
using DrameLix.Communication;
using DrameLix.Logging;
using DrameLix.Session;
using DrameLix.Util;
using NorroTor;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Interfaces;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Models;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Requests;

namespace MobileApp.Shared.Services
{
    /// <summary>
    /// Each call builds a new request object and passes it to the injected controller; the service
    /// keeps no per-call state of its own.
    /// </summary>
    public class UserAccountService : BaseService, IUserAccountService
    {
        #region Services

        /// <summary>
        /// Used only during an account switch, to toggle the subscription flag around request
        /// cancellation.
        /// </summary>
        private readonly ISession _session;

        #endregion

        #region Controllers

        private readonly IUserAccountController _userAccountController;

        #endregion

        #region WebApiClient

        /// <summary>
        /// Used only to cancel outstanding requests before an account switch.
        /// </summary>
        private readonly IWebApiClient _webApiClient;

        #endregion

        #region Constructors

        /// <inheritdoc />
        public UserAccountService(
            IPlatform platform,
            ISession session,
            ILogHandler logHandler,
            Processors.IInstallationProcessor installationProcessor,
            ISecurityApi securityApi,
            IUserAccountController userAccountController,
            IWebApiClient webApiClient) : base(platform, logHandler, installationProcessor, securityApi)
        {
            _session = session;
            _userAccountController = userAccountController ?? throw new NullReferenceException(nameof(userAccountController));
            _webApiClient = webApiClient ?? throw new ArgumentNullException(nameof(webApiClient));
        }

        #endregion

        #region GetUserAccounts

        /// <inheritdoc cref="IUserAccountService.GetUserAccounts" />
        public async Task<IEnumerable<UserAccountSelectionModel>?> GetUserAccounts()
        {
            var request = new GetUserAccountsRequest();

            var result = await _userAccountController.GetUserAccounts(request);

            // Hands back the response's account list unchanged; the declared return type allows it
            // to be null.
            return result.AvailableUserAccounts;
        }

        #endregion

        #region ChangeUserAccount

        /// <inheritdoc cref="IUserAccountService.ChangeUserAccount(String)" />
        public async Task<Boolean> ChangeUserAccount(String userAccountNumber)
        {
            // The cancellation runs while ChangeSubscription(true) is in effect, and the flag is
            // set back to false before the change request goes out, so that request is not among
            // those cancelled.
            _session.ChangeSubscription(true);
            _webApiClient.CancelAllCurrentRequests();
            _session.ChangeSubscription(false);

            var request = new ChangeUserAccountRequest
            {
                UserAccountNumber = userAccountNumber
            };

            var result = await _userAccountController.ChangeUserAccount(request);

            // Any result code other than Success returns false and leaves every stored preference
            // as it was.
            if (result.ResultCode == ChangeUserAccountResult.Success)
            {
                PreferencesUtils.Set("SESSION_IS_ONLINE_TRANSACTIONS_BLOCKED", result.IsOnlineTransactionsBlocked);
                // Each value is read from FeatureFlags when that yields a value, otherwise from
                // the matching top-level property: with FeatureFlags null and
                // IsPaymentFilesEnabled true, true is stored.
                PreferencesUtils.Set("IsPaymentFilesEnabled", result.FeatureFlags?.IsPaymentFilesEnabled ?? result.IsPaymentFilesEnabled);
                PreferencesUtils.Set("IsBankSwitchEnabled", result.FeatureFlags?.IsBankSwitchEnabled ?? result.IsBankSwitchEnabled);
                // The key written here differs from the response property name, so readers of this
                // preference must use this key.
                PreferencesUtils.Set("IsScaSigningEnabled", result.FeatureFlags?.IsScaItsmeEnabled ?? result.IsScaItsmeEnabled);
                // These two flags have no top-level fallback, so a missing FeatureFlags stores
                // false.
                PreferencesUtils.Set("IsVopEnabled", result.FeatureFlags?.IsVopEnabled ?? false);
                PreferencesUtils.Set("IsFavoritePaymentCardSelectionEnabled", result.FeatureFlags?.IsFavoritePaymentCardSelectionEnabled ?? false);
                return true;
            }

            return false;
        }

        #endregion

        #region GetOverviewBadges

        /// <inheritdoc cref="IUserAccountService.GetOverviewBadges" />
        public async Task<Models.Common.ControllerResult<ZalriFen.Frontend.Shared.Modules.UserAccount.Responses.GetOverviewBadgesResponse>> GetOverviewBadges()
        {
            var request = new GetOverviewBadgesRequest();
            var result = await _userAccountController.GetOverviewBadges(request);

            // The badge result passes the response's result code on to the wrapper, while the
            // product result below passes only the message.
            return CreateControllerResult(result, result?.Message, result?.ResultCode);
        }

        #endregion

        #region GetOverviewProducts

        /// <inheritdoc cref="IUserAccountService.GetOverviewProducts" />
        public async Task<Models.Common.ControllerResult<ZalriFen.Frontend.Shared.Modules.UserAccount.Responses.GetOverviewProductsResponse>> GetOverviewProducts()
        {
            var request = new GetOverviewProductsRequest();
            var result = await _userAccountController.GetOverviewProducts(request);

            return CreateControllerResult(result, result?.Message);
        }

        #endregion
    }
}
