/*
 * Request that names the recurrence-to-task link to fetch, through the id passed to
 * BaseByIdRequest.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.RecurrenceToTaskRequests
{
    public class GetRecurrenceToTaskByIdRequest : BaseByIdRequest
    {
        public GetRecurrenceToTaskByIdRequest()
        {
        }

        public GetRecurrenceToTaskByIdRequest(string id) : base(id)
        {
        }
    }
}
