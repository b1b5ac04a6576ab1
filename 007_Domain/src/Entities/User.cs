/*
 * A user account with name, email, an optional FirebaseId and a verification flag. Its fourteen
 * collections match the fourteen User references held by the other entities; Task alone holds
 * three of them, as Creator, LastModifier and Responsable.
 */
using System;
using System.Collections.Generic;

namespace Domain.Entities
{
    public class User : BaseEntity
    {
        public ICollection<Task> AssignedTasks { get; set; } = null!;
        public DateTime Created { get; set; }
        public string Email { get; set; } = null!;
        /// <summary>
        /// Nullable, so an account can exist without this id.
        /// </summary>
        public string? FirebaseId { get; set; }
        public string FirstName { get; set; } = null!;
        /// <summary>
        /// The second constructor overwrites this initial false; only the parameterless constructor
        /// keeps it.
        /// </summary>
        public bool IsVerified { get; set; } = false;
        public string LastName { get; set; } = null!;
        public ICollection<Subtask> ModifiedSubtasks { get; set; } = null!;
        public ICollection<Task> ModifiedTasks { get; set; } = null!;
        public ICollection<Portfolio> Portfolios { get; set; } = null!;
        public ICollection<Project> Projects { get; set; } = null!;
        /// <summary>
        /// Contact refers to a user twice, as UserContact and as Creator, which is why there are
        /// two Contact collections.
        /// </summary>
        public ICollection<Contact> Contacts { get; set; } = null!;
        public ICollection<Contact> ContactsCreated { get; set; } = null!;
        public ICollection<Subtask> SubtasksCreated { get; set; } = null!;
        public ICollection<Task> TasksCreated { get; set; } = null!;
        public ICollection<TaskComment> TaskComments { get; set; } = null!;
        public ICollection<NotificationHistory> NotificationHistories { get; set; } = null!;
        public ICollection<NotificationHistory> NotificationHistoriesCreated { get; set; } = null!;
        public ICollection<TaskHistory> TaskHistories { get; set; } = null!;
        public ICollection<UserNotification> UserNotifications { get; set; } = null!;

        public User() : base(false) { }
        /// <summary>
        /// Sets scalar fields only; all fourteen collections stay null until assigned.
        /// </summary>
        public User(DateTime created, string email, string? firebaseId, string firstName, bool isVerified, string lastName) : base(true)
        {
            Created = created;
            Email = email;
            FirebaseId = firebaseId;
            FirstName = firstName;
            IsVerified = isVerified;
            LastName = lastName;
        }
    }
}
