/*
 * Extends GeneralEntity with the time and user id of the last change, and passes newId straight
 * down to BaseEntity.
 */
using System;

namespace Domain.Entities
{
    public abstract class AuditableEntity : GeneralEntity
    {
        public DateTime? LastModified { get; set; }
        public string? LastModifierId { get; set; }
        protected AuditableEntity(bool newId) : base(newId) { }
    }
}
