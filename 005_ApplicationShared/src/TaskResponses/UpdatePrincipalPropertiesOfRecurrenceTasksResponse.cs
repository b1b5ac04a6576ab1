/*
 * Response for updating the main properties of tasks in a recurrence group. The base Id receives
 * recurrenceToTaskId, so Id repeats RecurrenceToTaskId. Several dates are non-nullable, so a
 * parameterless instance holds DateTime.MinValue in Created, Deadline, RepeatUntil and StartDate.
 */
using Application.Shared.BaseResponses;

namespace Application.Shared.TaskResponses
{
    public class UpdatePrincipalPropertiesOfRecurrenceTasksResponse: BaseResponse
    {
        public DateTime Created { get; set; }
        /// <summary>
        /// The counts are strings, so two subtasks are passed as "2".
        /// </summary>
        public string CommentsCount { get; set; }
        public DateTime Deadline { get; set; }
        public DateTime? FinishDate { get; set; }
        public string ProjectId { get; set; }
        public string RecurrenceToTaskId { get; set; }
        public DateTime RepeatUntil { get; set; }
        public string ResponsableId { get; set; }
        public DateTime StartDate { get; set; }
        public string SubtasksCount { get; set; }

        public UpdatePrincipalPropertiesOfRecurrenceTasksResponse() : base() { }

        /// <summary>
        /// Arguments are in alphabetical order. recurrenceToTaskId feeds both the base Id and
        /// RecurrenceToTaskId, and the non-nullable finishDate always fills FinishDate.
        /// </summary>
        public UpdatePrincipalPropertiesOfRecurrenceTasksResponse(
            DateTime created,
            string commentsCount,
            DateTime deadline,
            DateTime finishDate,
            string projectId,
            string recurrenceToTaskId,
            DateTime repeatUntil,
            string responsableId,
            DateTime startDate,
            string subtasksCount
        ) : base(recurrenceToTaskId)
        {
            Created = created;
            CommentsCount = commentsCount;
            Deadline = deadline;
            FinishDate = finishDate;
            ProjectId = projectId;
            RecurrenceToTaskId = recurrenceToTaskId;
            RepeatUntil = repeatUntil;
            ResponsableId = responsableId;
            StartDate = startDate;
            SubtasksCount = subtasksCount;
        }
    }
}
