/*
 * Response for a created project invitation. It returns the invitation id through BaseResponse
 * along with an invitation email string.
 */
using Application.Shared.BaseResponses;

namespace Application.Shared.ProjectCollaboratorResponses
{
    public class CreateProjectInvitationResponse : BaseResponse
    {
        public string InvitationEmail { get; set; }

        public CreateProjectInvitationResponse()
        {
        }

        public CreateProjectInvitationResponse(string id, string invitationEmail) : base(id)
        {
            InvitationEmail = invitationEmail;
        }
    }
}
