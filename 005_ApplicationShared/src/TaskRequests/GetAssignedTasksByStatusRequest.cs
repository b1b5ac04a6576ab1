/*
 * Asks for assigned tasks filtered by the pending flag held in the base; it has no other fields.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.TaskRequests
{
    public class GetAssignedTasksByStatusRequest: BaseByStatusRequest
    {
        public GetAssignedTasksByStatusRequest() : base() { }

        public GetAssignedTasksByStatusRequest(
            bool isPending
        ) : base(isPending) { }
    }
}
