/*
 * Targets tasks by their shared RecurrenceToTaskId rather than by a task Id, and it does not
 * derive from the id base.
 */
namespace Application.Shared.TaskRequests
{
    public class DeleteTasksByRecurrenceToTaskIdRequest
    {
        public string RecurrenceToTaskId { get; set; }

        public DeleteTasksByRecurrenceToTaskIdRequest() { }

        public DeleteTasksByRecurrenceToTaskIdRequest(
            string recurrenceToTaskId
        )
        {
            RecurrenceToTaskId = recurrenceToTaskId;
        }
    }
}
