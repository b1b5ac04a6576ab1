/*
 * Request that names the notification history entry to update, through the id passed to
 * BaseByIdRequest. It carries no fields of its own.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.UpdateNotificationHistoryRequests
{
    public class UpdateNotificationHistoryRequest : BaseByIdRequest
    {
        public UpdateNotificationHistoryRequest()
        {
        }

        public UpdateNotificationHistoryRequest(string id) : base(id)
        {
        }
    }
}
