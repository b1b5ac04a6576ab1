/*
 * Ties a recurrence kind to a project and groups the tasks that point to that pairing.
 */
using System.Collections.Generic;

namespace Domain.Entities
{
    public class RecurrenceToTask : BaseEntity
    {
        public Project Project { get; set; } = null!;
        public string ProjectId { get; set; } = null!;
        public Recurrence Recurrence { get; set; } = null!;
        public string RecurrenceId { get; set; } = null!;
        public ICollection<Task> Tasks { get; set; } = null!;
        public RecurrenceToTask() : base(false) { }
        /// <summary>
        /// The second argument fills RecurrenceId, not this entity's own Id, which base(true)
        /// generates; Tasks stays null.
        /// </summary>
        public RecurrenceToTask(string projectId, string recurrenceToTaskId) : base(true)
        {
            RecurrenceId = recurrenceToTaskId;
            ProjectId = projectId;
        }
    }
}
