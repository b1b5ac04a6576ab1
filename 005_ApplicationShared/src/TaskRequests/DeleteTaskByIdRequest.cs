/*
 * Identifies by Id the task to delete; it adds nothing to the id-only base.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.TaskRequests
{
    public class DeleteTaskByIdRequest: BaseByIdRequest
    {
        public DeleteTaskByIdRequest() : base() { }

        public DeleteTaskByIdRequest(
            string id
        ): base(id)
        { }
    }
}
