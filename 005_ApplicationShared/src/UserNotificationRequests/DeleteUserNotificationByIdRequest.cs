/*
 * Identifies by Id the user notification to delete, with no fields beyond the id base.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.UserNotificationRequests
{
    public class DeleteUserNotificationByIdRequest : BaseByIdRequest
    {
        public DeleteUserNotificationByIdRequest() : base() { }

        public DeleteUserNotificationByIdRequest(
            string id
        ) : base(id)
        { }
    }
}
