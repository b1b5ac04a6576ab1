/*
 * A titled step inside a task, with optional dates and description, plus creator and last-modifier
 * audit data inherited from AuditableEntity.
 */
using System;

namespace Domain.Entities
{
    public class Subtask : AuditableEntity
    {
        public User Creator { get; set; } = null!;
        public DateTime? Deadline { get; set; }
        public string? Description { get; set; }
        public DateTime? FinishDate { get; set; }
        public User LastModifier { get; set; } = null!;
        public DateTime? StartDate { get; set; }
        public Task Task { get; set; } = null!;
        public string TaskId { get; set; } = null!;
        public string Title { get; set; } = null!;
        public Subtask() : base(false) { }
        /// <summary>
        /// Sets the inherited CreatorId but not Created, LastModified or LastModifierId, and no
        /// references; those keep their defaults until assigned.
        /// </summary>
        public Subtask(string creatorId, DateTime? deadline, string? description, DateTime? finishDate, DateTime? startDate, string taskId, string title) : base(true)
        {
            CreatorId = creatorId;
            Deadline = deadline;
            Description = description;
            FinishDate = finishDate;
            StartDate = startDate;
            TaskId = taskId;
            Title = title;
        }
    }
}
