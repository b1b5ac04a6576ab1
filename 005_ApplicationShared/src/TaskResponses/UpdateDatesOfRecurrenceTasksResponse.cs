/*
 * Response for a recurrence-group task after a date update. The base Id is given
 * recurrenceToTaskId, so Id and RecurrenceToTaskId match after the parameterized constructor runs.
 */
using Application.Shared.BaseResponses;

namespace Application.Shared.TaskResponses
{
    public class UpdateDatesOfRecurrenceTasksResponse: BaseResponse
    {
        public DateTime Created { get; set; }
        /// <summary>
        /// Held as a string, as SubtasksCount is, so a count of 3 is passed as "3".
        /// </summary>
        public string CommentsCount { get; set; }
        public DateTime? Deadline { get; set; }
        public DateTime? FinishDate { get; set; }
        public string? ProjectId { get; set; }
        public string RecurrenceToTaskId { get; set; }
        public DateTime? Reminder { get; set; }
        public DateTime? StartDate { get; set; }
        public string SubtasksCount { get; set; }

        public UpdateDatesOfRecurrenceTasksResponse() : base() { }

        /// <summary>
        /// finishDate is non-nullable here while the property is nullable, so this constructor
        /// always fills FinishDate.
        /// </summary>
        public UpdateDatesOfRecurrenceTasksResponse(
            DateTime created,
            string commentsCount,
            DateTime? deadline,
            DateTime finishDate,
            string? projectId,
            string recurrenceToTaskId,
            DateTime? reminder,
            DateTime? startDate,
            string subtasksCount
        ) : base(recurrenceToTaskId)
        {
            CommentsCount = commentsCount;
            Created = created;
            Deadline = deadline;
            FinishDate = finishDate;
            ProjectId = projectId;
            RecurrenceToTaskId = recurrenceToTaskId;
            Reminder = reminder;
            StartDate = startDate;
            SubtasksCount = subtasksCount;
        }
    }
}
