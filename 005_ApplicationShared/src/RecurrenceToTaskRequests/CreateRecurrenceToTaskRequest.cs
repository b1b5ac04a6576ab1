/*
 * Request that links a recurrence to a project's tasks by their ids. The constructor takes the
 * project id first.
 */
namespace Application.Shared.RecurrenceToTaskRequests
{
    public class CreateRecurrenceToTaskRequest
    {
        public string ProjectId { get; set; }
        public string RecurrenceId { get; set; }

        public CreateRecurrenceToTaskRequest()
        {
        }

        public CreateRecurrenceToTaskRequest(string projectId, string recurrenceId)
        {
            RecurrenceId = recurrenceId;
            ProjectId = projectId;
        }
    }
}
