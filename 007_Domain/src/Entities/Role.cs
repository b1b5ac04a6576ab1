/*
 * Names a role and lists the project collaborators holding it.
 */
using System.Collections.Generic;

namespace Domain.Entities
{
    public class Role : BaseEntity
    {
        public string Name { get; set; } = null!;
        public ICollection<ProjectCollaborator> ProjectCollaborators { get; set; } = null!;
        public Role() : base(false) { }
        /// <summary>
        /// The caller decides whether an Id is generated.
        /// </summary>
        public Role(bool newId) : base(newId) { }
    }
}
