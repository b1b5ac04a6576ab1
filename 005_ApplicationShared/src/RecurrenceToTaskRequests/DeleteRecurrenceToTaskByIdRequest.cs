/*
 * Request that names the recurrence-to-task link to delete, through the id passed to
 * BaseByIdRequest.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.RecurrenceToTaskRequests
{
    public class DeleteRecurrenceToTaskByIdRequest : BaseByIdRequest
    {
        public DeleteRecurrenceToTaskByIdRequest()
        {
        }

        public DeleteRecurrenceToTaskByIdRequest(string id) : base(id)
        {
        }
    }
}
