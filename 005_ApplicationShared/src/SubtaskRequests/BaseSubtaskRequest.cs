/*
 * Shared fields for creating or updating a subtask: the TaskId it belongs to, a Title, and
 * optional dates and description. Unlike the task request base, this constructor stores dates
 * exactly as given, with no UTC conversion or day truncation.
 */
namespace Application.Shared.SubtaskRequests
{
    public abstract class BaseSubtaskRequest
    {
        public DateTime? Deadline { get; set; }
        public string? Description { get; set; }
        public DateTime? StartDate { get; set; }
        public string TaskId { get; set; }
        public string Title { get; set; }

        protected BaseSubtaskRequest() : base() { }

        protected BaseSubtaskRequest(
            DateTime? deadline,
            string? description,
            DateTime? startDate,
            string taskId,
            string title
        )
        {
            Deadline = deadline;
            Description = description;
            StartDate = startDate;
            TaskId = taskId;
            Title = title;
        }
    }
}
