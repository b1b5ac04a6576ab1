/*
 * Root of the entity hierarchy, holding a string Id that is either generated at construction or
 * left null.
 */
using System;

namespace Domain.Entities
{
    public abstract class BaseEntity
    {
        public string? Id { get; set; }
        protected BaseEntity(bool newId)
        {
            // Format "B" yields a 38-character braced GUID: 32 hex digits and four hyphens inside
            // { }.
            Id = newId ? Guid.NewGuid().ToString("B") : null;
        }
    }
}
