/*
 * A project collaborator with a role. Only Role raises PropertyChanged; the other properties
 * change silently.
 */
using Application.Shared.ProjectCollaboratorResponses;

namespace Application.MobileApp.DTOs
{
    public class ProjectCollaboratorDTO : BaseDTO
    {
        public string FullName { get; set; }
        public string Email { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// Computed from UserContactId: null or empty means a new invitation. No change
        /// notification is raised.
        /// </summary>
        public bool IsNewInvitation => string.IsNullOrEmpty(UserContactId);

        private RoleDTO _role;

        public RoleDTO Role { get => _role; set { if (_role != value) { _role = value; RaisePropertyChanged(nameof(Role)); } } }
        public string UserContactId { get; set; }

        public ProjectCollaboratorDTO()
        {
        }

        public ProjectCollaboratorDTO(string fullName, string id, RoleDTO role, string userContactId, string userId, string email) : base(id)
        {
            Email = email;
            FullName = fullName;
            UserId = userId;
            Role = role;
            UserContactId = userContactId;
        }

        /// <summary>
        /// MemberwiseClone is shallow, so the copy shares the same RoleDTO instance as the
        /// original.
        /// </summary>
        public ProjectCollaboratorDTO Clone()
        {
            return (ProjectCollaboratorDTO)MemberwiseClone();
        }
    }
}
