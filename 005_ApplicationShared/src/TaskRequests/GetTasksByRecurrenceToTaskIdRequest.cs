/*
 * Asks for the tasks that share one RecurrenceToTaskId; it derives from no base and carries no
 * other field.
 */
namespace Application.Shared.TaskRequests
{
    public class GetTasksByRecurrenceToTaskIdRequest
    {
        public string RecurrenceToTaskId { get; set; }

        public GetTasksByRecurrenceToTaskIdRequest() { }

        public GetTasksByRecurrenceToTaskIdRequest(
            string recurrenceToTaskId
        )
        {
            RecurrenceToTaskId = recurrenceToTaskId;
        }
    }
}
