/*
 * Response for one project invitation: its id through BaseResponse, plus the role and user contact
 * ids. The constructor takes the role id before the user contact id.
 */
using Application.Shared.BaseResponses;

namespace Application.Shared.ProjectCollaboratorResponses
{
    public class GetProjectInvitationResponse : BaseResponse
    {
        public string UserContactId { get; set; }
        public string RoleId { get; set; }

        public GetProjectInvitationResponse()
        {
        }

        public GetProjectInvitationResponse(string id, string roleId, string userContactId) : base(id)
        {
            RoleId = roleId;
            UserContactId = userContactId;
        }
    }
}
