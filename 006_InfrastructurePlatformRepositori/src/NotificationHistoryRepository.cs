/*
 * Reads and updates the caller's notification history by posting to the notification-history
 * endpoints through the inherited PostAsync, returning its (response code, data) pair as is.
 */
using Application.Platform.Endpoints;
using Application.Platform.Interfaces.Repositories;
using Application.Shared.UpdateNotificationHistoryRequests;
using Domain.Enums;
using System.Net.Http;
using System.Threading.Tasks;

namespace Infrastructure.Platform.Repositories
{
    public class NotificationHistoryRepository : Repository, INotificationHistoryRepository
    {
        public NotificationHistoryRepository(HttpClient httpClient) : base(httpClient) { }

        /// <summary>
        /// Both reads send null content, so the endpoint and token alone define the call. A 404
        /// comes back as NotFound with null data.
        /// </summary>
        public async Task<(APIResponseCodeType, object)> GetPersonalNotificationHistoriesAsync(string token) =>
            await this.PostAsync(NotificationHistoryEndpoints.GetPersonalNotificationHistoriesAsync, null, token).ConfigureAwait(false);


        public async Task<(APIResponseCodeType, object)> GetPendingPersonalNotificationCountAsync(string token) =>
            await this.PostAsync(NotificationHistoryEndpoints.GetPendingPersonalNotificationCountAsync, null, token).ConfigureAwait(false);

        public async Task<(APIResponseCodeType, object)> UpdateStatusAsync(UpdateNotificationHistoryRequest request, string token) =>
            await this.PostAsync(NotificationHistoryEndpoints.UpdateStatusAsync, request, token).ConfigureAwait(false);
    }
}
