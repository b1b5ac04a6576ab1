/*
 * Asks for the history entries of one task, identified by the TaskId from the base.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.TaskHistoryRequests
{
    public class GetTaskHistoriesByTaskIdRequest: BaseByTaskIdRequest
    {
        public GetTaskHistoriesByTaskIdRequest() : base() { }

        public GetTaskHistoriesByTaskIdRequest(
            string taskId
        ): base(taskId) { }
    }
}
