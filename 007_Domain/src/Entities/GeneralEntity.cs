/*
 * Adds creation time and an optional creator id to BaseEntity; Portfolio, Project, TaskComment and
 * AuditableEntity inherit them.
 */
using System;

namespace Domain.Entities
{
    public abstract class GeneralEntity : BaseEntity
    {
        public DateTime Created { get; set; }
        public string? CreatorId { get; set; }
        protected GeneralEntity(bool newId) : base(newId) { }
    }
}
