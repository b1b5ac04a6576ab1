/*
 * Contract for reading a user's notification history and its pending count, and for updating an
 * entry's status. Each call takes the token and returns an APIResponseCodeType with an object
 * payload.
 */
using NotificationHistory = Application.Shared.UpdateNotificationHistoryRequests;
using System.Threading.Tasks;
using Domain.Enums;

namespace Application.Platform.Interfaces.Repositories
{
    public interface INotificationHistoryRepository
    {
        Task<(APIResponseCodeType, object)> GetPersonalNotificationHistoriesAsync(string token);

        Task<(APIResponseCodeType, object)> GetPendingPersonalNotificationCountAsync(string token);

        Task<(APIResponseCodeType, object)> UpdateStatusAsync(NotificationHistory.UpdateNotificationHistoryRequest request, string token);
    }
}
