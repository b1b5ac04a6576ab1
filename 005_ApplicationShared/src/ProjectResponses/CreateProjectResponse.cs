/*
 * Response for project creation: the new project id through BaseResponse and the invitations
 * created with it, each a GetProjectInvitationResponse. The parameterless constructor leaves the
 * invitations null.
 */
using Application.Shared.BaseResponses;
using Application.Shared.ProjectCollaboratorResponses;
using System.Collections.Generic;

namespace Application.Shared.ProjectResponses
{
    public class CreateProjectResponse : BaseResponse
    {
        public IReadOnlyCollection<GetProjectInvitationResponse> ProjectInvitations { get; set; }


        public CreateProjectResponse()
        {
        }

        public CreateProjectResponse(string id, IReadOnlyCollection<GetProjectInvitationResponse> projectInvitations) : base(id)
        {
            ProjectInvitations = projectInvitations;
        }
    }
}
