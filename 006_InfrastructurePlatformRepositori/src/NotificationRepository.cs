/*
 * Deletes or updates notification installations on the platform API. Both methods post the given
 * request with the token to a fixed notification endpoint via PostAsync.
 */
using Application.Platform.Endpoints;
using Application.Platform.Interfaces.Repositories;
using Application.Shared.NotificationRequests;
using Domain.Enums;
using System.Net.Http;
using System.Threading.Tasks;

namespace Infrastructure.Platform.Repositories
{
    public class NotificationRepository : Repository, INotificationRepository
    {
        public NotificationRepository(HttpClient httpClient) : base(httpClient) { }        
       
        /// <summary>
        /// Deletion also goes out as a POST, with the request object serialized as the body rather
        /// than added to the URI.
        /// </summary>
        public async Task<(APIResponseCodeType, object)> DeleteNotificationInstallationByIdAsync(DeleteNotificationInstallationByIdRequest request, string token)
            => await this.PostAsync(NotificationEndpoints.DeleteNotificationInstallationById, request, token).ConfigureAwait(false);
        
        public async Task<(APIResponseCodeType, object)> UpdateNotificationInstallationAsync(UpdateNotificationInstallationRequest request, string token)
            => await this.PostAsync(NotificationEndpoints.UpdateNotificationInstallation, request, token).ConfigureAwait(false);
    }
}
