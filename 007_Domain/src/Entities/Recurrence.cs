/*
 * Names a recurrence kind and lists the project-level links that use it.
 */
using System.Collections.Generic;

namespace Domain.Entities
{
    public class Recurrence : BaseEntity
    {
        public string Name { get; set; } = null!;
        public ICollection<RecurrenceToTask> RecurrencesToTasks { get; set; } = null!;
        public Recurrence() : base(false) { }
        /// <summary>
        /// The caller decides whether an Id is generated.
        /// </summary>
        public Recurrence(bool newId) : base(newId) { }
    }
}
