/*
 * Update payload for recurrence tasks: the Id of one task, the RecurrenceToTaskId of its group,
 * and an optional Title and Description. It carries no date values.
 */
namespace Application.Shared.TaskRequests
{
    public class UpdateDatesOfRecurrenceTasksRequest
    {
        public string Id { get; set; }
        public string RecurrenceToTaskId { get; set; }
        public string? Title { get; set; }
        public string? Description { get; set; }

        public UpdateDatesOfRecurrenceTasksRequest() { }

        /// <summary>
        /// Parameter order is id, recurrenceToTaskId, title, description; the body assigns
        /// Description before Title, which does not change the result.
        /// </summary>
        public UpdateDatesOfRecurrenceTasksRequest(
            string id,
            string recurrenceToTaskId,
            string? title,
            string? description
        )
        {
            Id = id;
            RecurrenceToTaskId = recurrenceToTaskId;
            Description = description;
            Title = title;
        }
    }
}
