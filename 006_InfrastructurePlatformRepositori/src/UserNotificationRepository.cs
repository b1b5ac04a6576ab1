/*
 * Sends user-notification operations to the platform API, one call per method, through the shared
 * Repository base. Each method picks an endpoint from UserNotificationEndpoints and hands it to
 * the inherited PostAsync together with a body and a token. The response code and payload tuple
 * comes back unchanged. ConfigureAwait(false) means the continuation does not resume on the
 * caller's synchronization context.
 */
#nullable disable
using Application.Platform.Endpoints;
using Application.Platform.Interfaces.Repositories;
using Domain.Enums;
using Application.Shared.UserNotificationRequests;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Infrastructure.Platform.Repositories
{
    public class UserNotificationRepository : Repository, IUserNotificationRepository
    {
        /// <summary>
        /// The HttpClient goes unchanged to the base class, which sends every request.
        /// </summary>
        public UserNotificationRepository(HttpClient httpClient) : base(httpClient)
        {
        }

        public async Task<(APIResponseCodeType, object)> CreateUserNotificationAsync(CreateUserNotificationRequest request, string token)
        {
            return await PostAsync(UserNotificationEndpoints.CreateUserNotifications, request, token).ConfigureAwait(false);
        }

        public async Task<(APIResponseCodeType, object)> DeleteUserNotificationAsync(DeleteUserNotificationByIdRequest request, string token)
        {
            // Deletion is sent through PostAsync like every other operation here.
            return await PostAsync(UserNotificationEndpoints.DeleteUserNotifications, request, token).ConfigureAwait(false);
        }

        public async Task<(APIResponseCodeType, object)> GetUserNotificationAsync(string token)
        {
            // There is no body for this read, so null is posted as the payload and only the token
            // goes with it.
            return await PostAsync(UserNotificationEndpoints.GetUserNotifications, null, token).ConfigureAwait(false);
        }

        public async Task<(APIResponseCodeType, object)> GetUserNotificationConfigurationsAsync(string key)
        {
            // Unlike the other methods, the key string itself is the body and the token is null.
            return await PostAsync(UserNotificationEndpoints.GetNotificationConfigurations, key, null).ConfigureAwait(false);
        }

        public async Task<(APIResponseCodeType, object)> UpdateDailyRemindersOfUserNotificationAsync(UpdateDailyRemindersOfUserNotificationRequest request, string token)
        {
            return await PostAsync(UserNotificationEndpoints.UpdateDailyRemindersOfUserNotification, request, token).ConfigureAwait(false);
        }
    }
}
