/*
 * Request that names the notification installation to delete, through the id given to
 * BaseByIdRequest. It has no other fields.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.NotificationRequests
{
    public class DeleteNotificationInstallationByIdRequest : BaseByIdRequest
    {
        public DeleteNotificationInstallationByIdRequest()
        {
        }

        public DeleteNotificationInstallationByIdRequest(string id) : base(id)
        {
        }
    }
}
