/*
 * Filters personal tasks by ProjectId and by the pending flag that the base stores. The
 * parameterless constructor leaves ProjectId null and IsPending false.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.TaskRequests
{
    public class GetPersonalTasksByProjectIdAndStatusRequest: BaseByStatusRequest
    {
        public string ProjectId { get; set; }

        public GetPersonalTasksByProjectIdAndStatusRequest() : base() { }

        public GetPersonalTasksByProjectIdAndStatusRequest(
            string projectId,
            bool isPending
        ) : base(isPending)
        {
            ProjectId = projectId;
        }
    }
}
