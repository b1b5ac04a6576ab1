/*
 * Names by Id the task whose finish date is updated; no date value is sent.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.TaskRequests
{
    public class UpdateFinishDateInTaskRequest: BaseByIdRequest
    {
        public UpdateFinishDateInTaskRequest() : base() { }

        public UpdateFinishDateInTaskRequest(
            string id
        ) : base(id) { }
    }
}
