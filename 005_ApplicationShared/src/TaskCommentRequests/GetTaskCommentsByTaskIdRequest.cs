/*
 * Asks for all comments of one task; the TaskId from the base is the only input.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.TaskCommentRequests
{
    public class GetTaskCommentsByTaskIdRequest: BaseByTaskIdRequest
    {
        public GetTaskCommentsByTaskIdRequest() : base() { }

        public GetTaskCommentsByTaskIdRequest(
            string taskId
        ): base(taskId) { }
    }
}
