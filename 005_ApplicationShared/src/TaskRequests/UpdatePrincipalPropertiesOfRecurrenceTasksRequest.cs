/*
 * Carries Description, ProjectId, ResponsableId and Title for the tasks that share a
 * RecurrenceToTaskId. Only RecurrenceToTaskId is non-nullable; each of the other fields may be
 * null.
 */
namespace Application.Shared.TaskRequests
{
    public class UpdatePrincipalPropertiesOfRecurrenceTasksRequest
    {
        public string? Description { get; set; }
        public string? ProjectId { get; set; }
        public string RecurrenceToTaskId { get; set; }
        public string? ResponsableId { get; set; }
        public string? Title { get; set; }

        public UpdatePrincipalPropertiesOfRecurrenceTasksRequest() { }

        /// <summary>
        /// Arguments are in alphabetical order, so recurrenceToTaskId sits third of five.
        /// </summary>
        public UpdatePrincipalPropertiesOfRecurrenceTasksRequest(
            string? description,
            string? projectId,
            string recurrenceToTaskId,
            string? responsableId,
            string? title
        )
        {
            Description = description;
            ProjectId = projectId;
            RecurrenceToTaskId = recurrenceToTaskId;
            ResponsableId = responsableId;
            Title = title;
        }
    }
}
