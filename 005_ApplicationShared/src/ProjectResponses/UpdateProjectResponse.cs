/*
 * Response for a project update that returns only the invitations the update produced. Unlike most
 * responses here, it has no BaseResponse id.
 */
using Application.Shared.ProjectCollaboratorResponses;
using System.Collections.Generic;

namespace Application.Shared.ProjectResponses
{
    public class UpdateProjectResponse
    {
        public IReadOnlyCollection<GetProjectInvitationResponse> ProjectInvitations { get; set; }


        public UpdateProjectResponse()
        {
        }

        public UpdateProjectResponse(IReadOnlyCollection<GetProjectInvitationResponse> projectInvitations)
        {
            ProjectInvitations = projectInvitations;
        }
    }
}
