/*
 * Named group of projects owned by a creator, with a shallow Clone.
 */
using System.Collections.Generic;

namespace Domain.Entities
{
    public class Portfolio : GeneralEntity
    {
        public User Creator { get; set; } = null!;
        public string Name { get; set; } = null!;
        public ICollection<Project> Projects { get; set; } = null!;
        public Portfolio() : base(false) { }
        public Portfolio(string creatorId, string name, ICollection<Project> projects) : base(true)
        {
            CreatorId = creatorId;
            Projects = projects;
            Name = name;
        }
        /// <summary>
        /// MemberwiseClone copies fields only, so the copy shares its Id, its Creator and the same
        /// Projects collection with the original.
        /// </summary>
        public Portfolio Clone()
        {
            return (Portfolio)this.MemberwiseClone();
        }
    }
}
