/*
 * Asks for a task's subtasks; the only input is the TaskId carried by its base.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.SubtaskRequests
{
    public class GetSubtasksByTaskIdRequest: BaseByTaskIdRequest
    {
        public GetSubtasksByTaskIdRequest() : base() { }

        public GetSubtasksByTaskIdRequest(
            string taskId
        ): base(taskId) { }
    }
}
