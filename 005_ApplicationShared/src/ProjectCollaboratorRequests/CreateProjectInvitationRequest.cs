/*
 * Request to invite a contact to a project with a given role. The constructor takes the role id
 * before the contact id.
 */
namespace Application.Shared.ProjectCollaboratorRequests
{
    public class CreateProjectInvitationRequest
    {
        public string RoleId { get; set; }
        public string ContactId { get; set; }

        public CreateProjectInvitationRequest()
        {
        }

        public CreateProjectInvitationRequest(string roleId, string contactId)
        {
            RoleId = roleId;
            ContactId = contactId;
        }
    }
}
