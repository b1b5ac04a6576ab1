/*
 * Named project of a creator, optionally inside a portfolio, with collaborators, tasks and
 * recurrence links.
 */
using System.Collections.Generic;

namespace Domain.Entities
{
    public class Project : GeneralEntity
    {
        public User Creator { get; set; } = null!;
        public string Name { get; set; } = null!;
        public Portfolio Portfolio { get; set; } = null!;
        /// <summary>
        /// May be null, letting a project sit outside any portfolio.
        /// </summary>
        public string? PortfolioId { get; set; }
        public ICollection<ProjectCollaborator> ProjectCollaborators { get; set; } = null!;
        public ICollection<RecurrenceToTask> RecurrenceToTasks { get; set; } = null!;
        public ICollection<Task> Tasks { get; set; } = null!;
        public Project() : base(false) { }
        /// <summary>
        /// Created and the Tasks and RecurrenceToTasks collections are not set here and keep their
        /// defaults.
        /// </summary>
        public Project(string creatorId, string name, string? portfolioId, ICollection<ProjectCollaborator> projectCollaborators) : base(true)
        {
            CreatorId = creatorId;
            Name = name;
            PortfolioId = portfolioId;
            ProjectCollaborators = projectCollaborators;
        }
        /// <summary>
        /// Shallow copy: it has the same Id, and every collection is shared with the original, so a
        /// change to one shows in the other.
        /// </summary>
        public Project Clone()
        {
            return (Project)this.MemberwiseClone();
        }
    }
}
