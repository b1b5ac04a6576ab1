/*
 * Contract for deleting or updating the notification installation tied to a user. Each call takes
 * a request and the token and returns an APIResponseCodeType with an object payload.
 */
using System.Threading.Tasks;
using NotificationRequest = Application.Shared.NotificationRequests;
using Domain.Enums;

namespace Application.Platform.Interfaces.Repositories
{
    public interface INotificationRepository
    {
        Task<(APIResponseCodeType, object)> DeleteNotificationInstallationByIdAsync(NotificationRequest.DeleteNotificationInstallationByIdRequest request, string token);

        Task<(APIResponseCodeType, object)> UpdateNotificationInstallationAsync(NotificationRequest.UpdateNotificationInstallationRequest request, string token);
    }
}
