/*
 * Request to update a recurrence-to-task link. It names the link with its own Id property rather
 * than through BaseByIdRequest, and adds the project and recurrence ids.
 */
namespace Application.Shared.RecurrenceToTaskRequests
{
    public class UpdateRecurrenceToTaskRequest
    {
        public string Id { get; set; }
        public string ProjectId { get; set; }
        public string RecurrenceId { get; set; }

        public UpdateRecurrenceToTaskRequest()
        {
        }

        public UpdateRecurrenceToTaskRequest(string id, string projectId, string recurrenceId)
        {
            Id = id;
            ProjectId = projectId;
            RecurrenceId = recurrenceId;
        }
    }
}
