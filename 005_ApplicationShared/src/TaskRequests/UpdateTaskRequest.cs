/*
 * Task update payload: the shared task fields, plus the task Id and an optional RecurrenceId and
 * RecurrenceToTaskId.
 */
namespace Application.Shared.TaskRequests
{
    public class UpdateTaskRequest: BaseTaskRequest
    {
        public string Id { get; set; }
        public string? RecurrenceId { get; set; }
        public string? RecurrenceToTaskId { get; set; }

        public UpdateTaskRequest() : base() { }

        /// <summary>
        /// Arguments are in alphabetical order. id, recurrenceId and recurrenceToTaskId stay here,
        /// and the other ten go to the base, which rewrites Deadline, RepeatUntil and StartDate to
        /// midnight UTC. Setting the properties directly skips that step.
        /// </summary>
        public UpdateTaskRequest(
            DateTime? deadline,
            string? description,
            string id,
            bool isAssignedTask,
            bool? isTheLast,
            string? projectId,
            string? recurrenceId,
            string? recurrenceToTaskId,
            DateTime? reminder,
            DateTime? repeatUntil,
            string? responsableId,
            DateTime? startDate,
            string title
        ): base(deadline, description, isAssignedTask, isTheLast, projectId, reminder, repeatUntil, responsableId, startDate, title)
        {
            Id = id;
            RecurrenceId = recurrenceId;
            RecurrenceToTaskId = recurrenceToTaskId;
        }
    }
}
