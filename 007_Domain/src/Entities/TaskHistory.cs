/*
 * One history entry for a task: content text, time and author, all set through the constructor.
 */
using System;

namespace Domain.Entities
{
    public class TaskHistory : BaseEntity
    {
        public string Content { get; set; } = null!;
        public DateTime Created { get; set; }
        public User Creator { get; set; } = null!;
        /// <summary>
        /// Declared here rather than inherited, and non-nullable, unlike GeneralEntity's optional
        /// CreatorId.
        /// </summary>
        public string CreatorId { get; set; } = null!;
        public Task Task { get; set; } = null!;   
        public string TaskId { get; set; } = null!;
        public TaskHistory() : base(false) { }
        public TaskHistory(string content, DateTime created, string creatorId, string taskId) : base(true)
        {
            Content = content;
            Created = created;
            CreatorId = creatorId;
            TaskId = taskId;
        }
    }
}
