/*
 * Identifies the task comment to delete by Id, with no fields beyond the base.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.TaskCommentRequests
{
    public class DeleteTaskCommentByIdRequest: BaseByIdRequest
    {
        public DeleteTaskCommentByIdRequest() : base() { }

        public DeleteTaskCommentByIdRequest(
            string id
        ): base(id) { }
    }
}
