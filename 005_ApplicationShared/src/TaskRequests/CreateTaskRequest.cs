/*
 * Task creation payload: the shared task fields, which the base constructor normalizes, plus
 * IsFinish and an optional RecurrenceId.
 */
namespace Application.Shared.TaskRequests
{
    public class CreateTaskRequest: BaseTaskRequest
    {
        public bool IsFinish { get; set; }
        public string? RecurrenceId { get; set; }

        public CreateTaskRequest() : base() { }

        /// <summary>
        /// Arguments are in alphabetical order. isFinish and recurrenceId are kept here and all the
        /// others go to the base, which rewrites three of the dates to midnight UTC.
        /// </summary>
        public CreateTaskRequest(
            DateTime? deadline,
            string? description,
            bool isAssignedTask,
            bool? isTheLast,
            bool isFinish,
            string? projectId,
            string? recurrenceId,
            DateTime? reminder,
            DateTime? repeatUntil,
            string? responsableId,
            DateTime? startDate,
            string title
        ): base(deadline, description, isAssignedTask, isTheLast, projectId, reminder, repeatUntil, responsableId, startDate, title)
        {
            IsFinish = isFinish;
            RecurrenceId = recurrenceId;
        }
    }
}
