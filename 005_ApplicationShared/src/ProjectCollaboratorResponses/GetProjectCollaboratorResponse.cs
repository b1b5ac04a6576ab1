/*
 * Extends the user summary with a collaborator's role, contact and user ids. The email, names and
 * id are forwarded to GetUserResponse.
 */
using Application.Shared.UserResponses;

namespace Application.Shared.ProjectCollaboratorResponses
{
    public class GetProjectCollaboratorResponse : GetUserResponse
    {
        public string RoleId { get; set; }
        public string ContactId { get; set; }
        /// <summary>
        /// Assigned from the same email argument that is also passed to the base constructor.
        /// </summary>
        public string Email { get; set; }
        public string UserId { get; set; }

        public GetProjectCollaboratorResponse()
        {
        }

        public GetProjectCollaboratorResponse(string email, string firstName, string id, string lastName, string roleId, string contactId, string userId) : base(email, firstName, id, lastName)
        {
            RoleId = roleId;
            ContactId = contactId;
            Email = email;
            UserId = userId;
        }
    }
}
