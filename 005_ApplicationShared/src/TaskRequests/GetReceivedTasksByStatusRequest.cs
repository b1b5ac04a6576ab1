/*
 * Asks for received tasks, filtered only by the pending flag that the base holds.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.TaskRequests
{
    public class GetReceivedTasksByStatusRequest: BaseByStatusRequest
    {
        public GetReceivedTasksByStatusRequest() : base() { }

        public GetReceivedTasksByStatusRequest(
            bool isPending
        ) : base(isPending) { }
    }
}
