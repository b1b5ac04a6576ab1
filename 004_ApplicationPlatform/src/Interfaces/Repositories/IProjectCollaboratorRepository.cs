/*
 * Contract for answering project invitations and updating a project's collaborators. Accept and
 * reject take the same request type, so the method called, not the request, decides the action;
 * each returns an APIResponseCodeType with an object payload.
 */
using Domain.Enums;
using ProjectCollaborator = Application.Shared.ProjectCollaboratorRequests;
using System.Threading.Tasks;

namespace Application.Platform.Interfaces.Repositories
{
    public interface IProjectCollaboratorRepository
    {
        Task<(APIResponseCodeType, object)> AcceptProjectInvitationByIdAsync(ProjectCollaborator.AcceptOrRejectProjectInvitationByIdRequest request, string token);

        Task<(APIResponseCodeType, object)> RejectProjectInvitationByIdAsync(ProjectCollaborator.AcceptOrRejectProjectInvitationByIdRequest request, string token);

        Task<(APIResponseCodeType, object)> UpdateProjectCollaboratorsByProjectIdAsync(ProjectCollaborator.UpdateProjectCollaboratorsByProjectIdRequest request, string token);
    }
}
