/*
 * Puts a contact on a project with a role, holding the three ids and their references.
 */
namespace Domain.Entities
{
    public class ProjectCollaborator : BaseEntity
    {
        public Contact Contact { get; set; } = null!;
        public string ContactId { get; set; } = null!;
        public Project Project { get; set; } = null!;
        public string ProjectId { get; set; } = null!;
        public Role Role { get; set; } = null!;
        public string RoleId { get; set; } = null!;
        /// <summary>
        /// No Id and no ids; all references start null.
        /// </summary>
        public ProjectCollaborator() : base(false) { }
        /// <summary>
        /// ProjectId stays null until set separately; the three-argument overload sets it directly.
        /// </summary>
        public ProjectCollaborator(string contactId, string roleId) : base(true)
        {
            ContactId = contactId;
            RoleId = roleId;
        }
        public ProjectCollaborator(string contactId, string projectId, string roleId) : base(true)
        {
            ContactId = contactId;
            ProjectId = projectId;
            RoleId = roleId;
        }
    }
}
