/*
 * Returned after a user notification is created; it holds only the new Id from the base.
 */
using Application.Shared.BaseResponses;

namespace Application.Shared.UserNotificationResponses
{
    public class CreateUserNotificationResponse : BaseResponse
    {
        public CreateUserNotificationResponse() : base() { }

        public CreateUserNotificationResponse(
            string id
        ) : base(id)
        { }
    }
}
