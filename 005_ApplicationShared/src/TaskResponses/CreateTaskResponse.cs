/*
 * Returned after a task is created. It holds the task's Id through the base, its Created time, its
 * dates, IsTheLast, and a RecurrenceToTaskId that may be null.
 */
using Application.Shared.BaseResponses;

namespace Application.Shared.TaskResponses
{
    public class CreateTaskResponse : BaseResponse
    {
        public DateTime Created { get; set; }
        public DateTime? Deadline { get; set; }
        public bool? IsTheLast { get; set; }
        public string? RecurrenceToTaskId { get; set; }
        public DateTime? Reminder { get; set; }
        public DateTime? StartDate { get; set; }

        public CreateTaskResponse() : base() { }

        /// <summary>
        /// Parameters are in alphabetical order; id goes to the base and the rest map to properties
        /// of the same name.
        /// </summary>
        public CreateTaskResponse(
            DateTime created,
            DateTime? deadline,
            bool? isTheLast,
            string id,
            string? recurrenceToTaskId,
            DateTime? reminder,
            DateTime? startDate
        ) : base(id)
        {
            Created = created;
            Deadline = deadline;
            IsTheLast = isTheLast;
            RecurrenceToTaskId = recurrenceToTaskId;
            Reminder = reminder;
            StartDate = startDate;
        }
    }
}
