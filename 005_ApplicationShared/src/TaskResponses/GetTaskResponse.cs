/*
 * Read model for one task, filled from a Domain.Entities.Task and its related objects. Counts and
 * names are derived from the related objects, so an entity that lacks them yields zero counts and
 * null names rather than an exception.
 */
using Application.Shared.BaseResponses;
using Domain.Entities;

namespace Application.Shared.TaskResponses
{
    public class GetTaskResponse: BaseResponse
    {
        public int CommentsCount { get; set; }
        public DateTime Created { get; set; }
        public string CreatorId { get; set; }
        public string? CreatorFullName { get; set; }
        public DateTime? Deadline { get; set; }
        public string? Description { get; set; }
        public DateTime? FinishDate { get; set; }
        public bool? IsAssignedTask { get; set; }
        public bool? IsTheLast { get; set; }
        public string? ProjectId { get; set; }
        public DateTime? Reminder { get; set; }
        public DateTime? RepeatUntil { get; set; }
        public string? RecurrenceToTaskId { get; set; }
        public string? RecurrenceTypeId { get; set; }
        public string? ResponsableId { get; set; }
        public string? ResponsableFullName { get; set; }
        public DateTime? StartDate { get; set; }
        public int SubtasksCount { get; set; }
        public string Title { get; set; }

        public GetTaskResponse() : base() { }

        /// <summary>
        /// The Id reaches the base from task.Id, so a null task throws there.
        /// </summary>
        public GetTaskResponse(Domain.Entities.Task task) : base(task.Id)
        {
            // Zero when TaskComments is null, and also when it is empty.
            CommentsCount = task.TaskComments != null ? task.TaskComments.Count : 0;
            Created = task.Created;
            CreatorId = task.CreatorId;
            // Joins the first and last name with one space: FirstName "A" and LastName "B" give "A
            // B". A null part becomes empty text, leaving a stray space.
            CreatorFullName = task.Creator != null ? $"{task.Creator.FirstName} {task.Creator.LastName}" : null;
            Deadline = task.Deadline;
            Description = task.Description;
            FinishDate = task.FinishDate;
            IsAssignedTask = task.IsAssignedTask;
            IsTheLast = task.IsTheLast;
            ProjectId = task.ProjectId;
            // Reads RecurrenceId from the linked RecurrenceToTask object and gives null when that
            // object is absent. RecurrenceToTaskId below is copied straight from the task.
            RecurrenceTypeId = task.RecurrenceToTask == null ? null : task.RecurrenceToTask.RecurrenceId;
            RecurrenceToTaskId = task.RecurrenceToTaskId;
            Reminder = task.Reminder;
            RepeatUntil = task.RepeatUntil;
            ResponsableId = task.ResponsableId;
            // Built the same way as CreatorFullName; null when no Responsable object is present.
            ResponsableFullName = task.Responsable != null ? $"{task.Responsable.FirstName} {task.Responsable.LastName}" : null;
            StartDate = task.StartDate;
            SubtasksCount = task.Subtasks != null ? task.Subtasks.Count : 0;
            Title = task.Title;
        }
    }
}
