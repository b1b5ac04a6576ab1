/*
 * Shared fields for creating or updating a task. The parameterized constructor normalizes
 * Deadline, RepeatUntil and StartDate to midnight UTC, but it stores Reminder unchanged. Values
 * set through the properties or through the parameterless constructor skip that normalization.
 */
namespace Application.Shared.TaskRequests
{
    public abstract class BaseTaskRequest
    {
        public DateTime? Deadline { get; set; }
        public string? Description { get; set; }
        public bool IsAssignedTask { get; set; }
        public bool? IsTheLast { get; set; }
        public string? ProjectId { get; set; }
        public DateTime? Reminder { get; set; }
        public DateTime? RepeatUntil { get; set; }
        public string? ResponsableId { get; set; }
        public DateTime? StartDate { get; set; }
        public string Title { get; set; }

        protected BaseTaskRequest() : base() { }

        protected BaseTaskRequest(
            DateTime? deadline,
            string? description,
            bool isAssignedTask,
            bool? isTheLast,
            string? projectId,
            DateTime? reminder,
            DateTime? repeatUntil,
            string? responsableId,
            DateTime? startDate,
            string title
        )
        {
            // ToUniversalTime converts first and Date then drops the time, so the UTC day can
            // differ from the local one. For example, a local 23:30 at UTC-3 becomes 02:30 UTC the
            // next day and is stored as 00:00 of that next day. A value of Kind Utc is not
            // shifted, and a value of Kind Unspecified is treated as local.
            Deadline = deadline.HasValue ? deadline.Value.ToUniversalTime().Date : null;
            Description = description;
            IsAssignedTask = isAssignedTask;
            IsTheLast = isTheLast;
            ProjectId = projectId;
            Reminder = reminder;
            RepeatUntil = repeatUntil.HasValue ? repeatUntil.Value.ToUniversalTime().Date : null;
            ResponsableId = responsableId;
            StartDate = startDate.HasValue ? startDate.Value.ToUniversalTime().Date : null;
            Title = title;
        }
    }
}
