/*
 * Handles project invitations and collaborator lists on the platform API by posting each request
 * with the caller's token to a collaborator endpoint via PostAsync.
 */
using Application.Platform.Endpoints;
using Application.Platform.Interfaces.Repositories;
using Application.Shared.ProjectCollaboratorRequests;
using Domain.Enums;
using System.Net.Http;
using System.Threading.Tasks;

namespace Infrastructure.Platform.Repositories
{
    public class ProjectCollaboratorRepository : Repository, IProjectCollaboratorRepository
    {
        public ProjectCollaboratorRepository(HttpClient httpClient) : base(httpClient) { }

        /// <summary>
        /// Accept and reject share one request type and differ only in the endpoint, so swapping
        /// the two constants would invert the user's answer.
        /// </summary>
        public async Task<(APIResponseCodeType, object)> AcceptProjectInvitationByIdAsync(AcceptOrRejectProjectInvitationByIdRequest request, string token) =>
          await this.PostAsync(ProjectCollaboratorEndpoints.AcceptProjectInvitationById, request, token).ConfigureAwait(false);

        public async Task<(APIResponseCodeType, object)> RejectProjectInvitationByIdAsync(AcceptOrRejectProjectInvitationByIdRequest request, string token) =>
           await this.PostAsync(ProjectCollaboratorEndpoints.RejectProjectInvitationById, request, token).ConfigureAwait(false);

        /// <summary>
        /// Sends the collaborator changes for one project. The outcome is the code from the
        /// server's response wrapper, or InternalError if no usable response arrives.
        /// </summary>
        public async Task<(APIResponseCodeType, object)> UpdateProjectCollaboratorsByProjectIdAsync(UpdateProjectCollaboratorsByProjectIdRequest request, string token) =>
           await this.PostAsync(ProjectCollaboratorEndpoints.UpdateProjectCollaboratorsByProjectId, request, token).ConfigureAwait(false);        
    }
}
