/*
 * A task inside a project, with dates, a reminder, a responsible user and an optional recurrence
 * link, plus its subtasks, comments and history records; it carries AuditableEntity's creation and
 * change data and offers a shallow Clone. The class name matches System.Threading.Tasks.Task, so
 * files that import both namespaces must qualify it.
 */
using System;
using System.Collections.Generic;

namespace Domain.Entities
{
    public class Task : AuditableEntity
    {
        public User Creator { get; set; } = null!;
        public DateTime? Deadline { get; set; }
        public string? Description { get; set; }
        public DateTime? FinishDate { get; set; }
        /// <summary>
        /// Both flags are nullable, so null is a third state distinct from false.
        /// </summary>
        public bool? IsAssignedTask { get; set; }
        public bool? IsTheLast { get; set; }
        public User LastModifier { get; set; } = null!;
        public Project Project { get; set; } = null!;
        public string ProjectId { get; set; } = null!;
        public RecurrenceToTask? RecurrenceToTask { get; set; }
        /// <summary>
        /// Null when the task has no recurrence; the RecurrenceToTask reference above is nullable
        /// to match.
        /// </summary>
        public string? RecurrenceToTaskId { get; set; }
        public DateTime? Reminder { get; set; }
        public DateTime? RepeatUntil { get; set; }
        public User Responsable { get; set; } = null!;
        public string? ResponsableId { get; set; }
        public DateTime? StartDate { get; set; }
        public ICollection<Subtask> Subtasks { get; set; } = null!;
        public ICollection<TaskComment> TaskComments { get; set; } = null!;
        public ICollection<TaskHistory> TaskHistories { get; set; } = null!;
        public string? Title { get; set; }
        public Task() : base(false) { }
        /// <summary>
        /// Sets ids, dates and flags; Created, the audit fields and every reference and collection
        /// keep their defaults.
        /// </summary>
        public Task(string creatorId, DateTime? deadline, string? description, DateTime? finishDate, bool? isAssignedTask, bool? isTheLast, string projectId, string? recurrenceToTaskId, DateTime? reminder, DateTime? repeatUntil, string? responsableId, DateTime? startDate, string? title) : base(true)
        {
            CreatorId = creatorId;
            Deadline = deadline;
            Description = description;
            IsAssignedTask = isAssignedTask;
            IsTheLast = isTheLast;
            FinishDate = finishDate;
            ProjectId = projectId;
            RecurrenceToTaskId = recurrenceToTaskId;
            Reminder = reminder;
            RepeatUntil = repeatUntil;
            ResponsableId = responsableId;
            StartDate = startDate;
            Title = title;
        }
        /// <summary>
        /// Shallow copy: it has the same Id, and Subtasks, TaskComments and TaskHistories are
        /// shared with the original.
        /// </summary>
        public Task Clone()
        {
            return (Task)this.MemberwiseClone();
        }
    }
}
