/*
 * A comment text attached to a task, with creation data from GeneralEntity.
 */
namespace Domain.Entities
{
    public class TaskComment : GeneralEntity
    {
        public string Comment { get; set; } = null!;
        public User Creator { get; set; } = null!;
        public Task Task { get; set; } = null!;
        public string TaskId { get; set; } = null!;
        public TaskComment() : base(false) { }
        /// <summary>
        /// Sets CreatorId but not Created, which stays default(DateTime) unless assigned.
        /// </summary>
        public TaskComment(string comment, string creatorId, string taskId) : base(true)
        {
            Comment = comment;
            CreatorId = creatorId;
            TaskId = taskId;
        }
    }
}
