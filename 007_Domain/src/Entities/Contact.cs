/*
 * Links a creating user to a contacted user, with an acceptance flag and the project
 * collaborations that use this contact.
 */
using System;
using System.Collections.Generic;

namespace Domain.Entities
{
    public class Contact : BaseEntity
    {
        public DateTime Created { get; set; }
        public User UserContact { get; set; } = null!;
        public string UserContactId { get; set; } = null!;
        public User Creator { get; set; } = null!;
        public string CreatorId { get; set; } = null!;
        public bool IsAcepted { get; set; }
        public ICollection<ProjectCollaborator> ProjectCollaborations { get; set; } = null!;
        /// <summary>
        /// Leaves Id and every reference null; only the four-argument constructor generates an Id.
        /// </summary>
        public Contact() : base(false) { }
        /// <summary>
        /// Sets the ids and flag only; the User references and ProjectCollaborations stay null
        /// until assigned.
        /// </summary>
        public Contact(DateTime created, string userContactId, string creatorId, bool isAcepted) : base(true)
        {
            Created = created;
            UserContactId = userContactId;
            CreatorId = creatorId;
            IsAcepted = isAcepted;
        }
    }
}
